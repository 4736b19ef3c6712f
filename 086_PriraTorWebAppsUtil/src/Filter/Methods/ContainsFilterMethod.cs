/*
 * Tests whether the string input contains the text of its single object-typed argument, using
 * ordinal comparison, and returns a boolean primitive named "contains". Any other input type or
 * argument count gives null.
 */
using PriraTor.WebApps.Util.Filter.Data;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class ContainsFilterMethod : IFilterMethod
{
    public string Name => "contains";

    public Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args)
    {
        if (input is not IFilterPrimitive<string> source)
        {
            return null;
        }

        if (args.Length != 1)
        {
            return null;
        }

        if (args[0] is not IFilterPrimitive<object> target)
        {
            return null;
        }

        return Task.FromResult((IFilterData)new FilterPrimitive<bool>("contains", source.Value.Contains(target.Value.ToString())));
    }
}
