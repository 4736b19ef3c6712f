/*
 * Tests whether a string input begins with the text of its single object-wrapped argument and
 * returns a bool primitive named "startsWith". A non-string input, a wrong argument count or
 * another argument type returns null instead of a task. The comparison follows the current
 * culture.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class StartsWithFilterMethod : IFilterMethod
    {
        public string Name => "startsWith";
        
        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            if (input is not IFilterPrimitive<string> str)
            {
                return null;
            }

            if (args.Length != 1)
            {
                return null;
            }

            if (args[0] is not IFilterPrimitive<object> val)
            {
                return null;
            }

            return Task.FromResult((IFilterData)new FilterPrimitive<bool>("startsWith", str.Value.StartsWith(val.Value.ToString())));
        }
    }
}
