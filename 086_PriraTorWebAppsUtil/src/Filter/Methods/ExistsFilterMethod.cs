/*
 * Reports whether a value is present, checking the first argument, or the input when args are
 * empty or start with null. Null gives false, and a string primitive counts only when
 * IsNullOrWhitespace is false for its value. Any other value gives true, and the result is a
 * boolean primitive named "exists".
 */
using PriraTor.WebApps.Util.Filter.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class ExistsFilterMethod : IFilterMethod
{
    public string Name => "exists";

    public Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args) =>
        hasValue(args.FirstOrDefault() ?? input);

    private Task<IFilterData?> hasValue(IFilterData? input)
    {
        switch (input)
        {
            case null:
                return isFalse();
            case IFilterPrimitive<string> plainString:
                return getValue(!plainString.Value.IsNullOrWhitespace());
            default:
                return isTrue();
        }
    }

    private Task<IFilterData?> isTrue() => getValue(true);

    private Task<IFilterData?> isFalse() => getValue(false);

    private static Task<IFilterData?> getValue(bool value) => Task.FromResult((IFilterData)new FilterPrimitive<bool>("exists", value));
}
