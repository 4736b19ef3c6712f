/*
 * Reports whether a string input matches the regular expression given as its single argument.
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class MatchesFilterMethod : IFilterMethod
{
    public string Name => "matches";
    /// <summary>
    /// A wrong input type, argument count or argument kind returns a null task. The pattern comes
    /// from an object primitive's text, and IsMatch finds a match anywhere unless the pattern
    /// anchors it.
    /// </summary>
    public Task<IFilterData> Execute(IFilterData input = default, params IFilterData[] args)
    {
        if (input is not IFilterPrimitive<string> inputString) return null;

        if (args.Length != 1)
        {
            return null;
        }

        if (args[0] is not IFilterPrimitive<object> regexString)
        {
            return null;
        }

        return Task.FromResult( (IFilterData)new FilterPrimitive<bool>  (
            "matches",
            Regex.IsMatch(inputString.Value, regexString.Value.ToString()))
        );
        
    }
}
