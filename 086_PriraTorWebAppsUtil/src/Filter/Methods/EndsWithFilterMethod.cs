/*
 * Tests whether the string input ends with the text of its single object-typed argument and
 * returns a boolean primitive named "endsWith". EndsWith(string) compares using the current
 * culture, and other input types or argument counts give null.
 */
using PriraTor.WebApps.Util.Filter.Data;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class EndsWithFilterMethod : IFilterMethod
{
    public string Name => "endsWith";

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

        return Task.FromResult((IFilterData)new FilterPrimitive<bool>("endsWith", source.Value.EndsWith(target.Value.ToString())));
    }
}
