/*
 * Removes leading and trailing whitespace from a string input and returns it as a "result"
 * primitive. Inner spaces stay, so "  a b  " gives "a b", and non-string input throws
 * FilterHelperException.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class TrimWhitespaceFilterMethod : IFilterMethod
    {
        public string Name { get; } = "trim";
        
        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {
            if (input is not IFilterPrimitive<string> str)
            {
                throw new FilterHelperException("Can only operate on strings");
            }

            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result",
                str.Value.Trim()));
        }
    }
}
