/*
 * Converts a string input to title case with the current culture's TextInfo and returns it as a
 * "result" primitive, and any other input throws FilterHelperException.
 */
using System.Globalization;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class ToTitleFilterMethod : IFilterMethod
    {
        public string Name => "toTitle";

        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {
            if (input is not IFilterPrimitive<string> str)
            {
                throw new FilterHelperException("Can only operate on strings");
            }

            var myTextInfo = CultureInfo.CurrentCulture.TextInfo;

            // The text is lower-cased first because ToTitleCase leaves words in all capitals as
            // they are, so "HELLO wORLD" becomes "Hello World".
            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", myTextInfo.ToTitleCase(str.Value.ToLower())));
        }
    }
}
