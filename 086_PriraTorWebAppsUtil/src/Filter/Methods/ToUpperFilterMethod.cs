/*
 * Upper-cases a string input using the current UI culture and returns it as a "result" primitive,
 * and any other input throws FilterHelperException. Culture rules apply, so under Turkish "i"
 * becomes a dotted "İ".
 */
using System.Globalization;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class ToUpperFilterMethod : IFilterMethod
    {
        public string Name => "toUpper";

        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {

            if (input is not IFilterPrimitive<string> str)
            {
                throw new FilterHelperException("Can only operate on strings");
            }

            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result",
                str.Value.ToUpper(CultureInfo.CurrentUICulture)));
        }
    }
}
