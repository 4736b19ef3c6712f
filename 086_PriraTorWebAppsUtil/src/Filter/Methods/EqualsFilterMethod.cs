/*
 * Compares an input with its first argument and returns a boolean primitive named "equals". Input
 * that is not an object primitive goes through attemptEquals, which turns string, int and double
 * primitives into text, so int 5 and string "5" compare equal. Object primitives are compared by
 * Equals on their values. An object input with other than one argument, or with an argument that
 * is not an object primitive, gives null.
 */
using PriraTor.WebApps.Util.Filter.Data;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class EqualsFilterMethod : IFilterMethod
{
    public string Name => "equals";

    public Task<IFilterData?> Execute(IFilterData? input = null, params IFilterData?[] args)
    {
        // Every input that is not an object primitive takes this path when at least one argument
        // exists, null included, which ends in false; extra arguments are ignored.
        if (input is not IFilterPrimitive<object> && args.Length != 0)
        {
            var same = attemptEquals(input, args[0]);
            return Task.FromResult((IFilterData?)new FilterPrimitive<bool>("equals", same));
        }

        if (input is not IFilterPrimitive<object> source)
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

        // object.Equals compares boxed values by type as well, so int 5 and double 5 are not
        // equal.
        return Task.FromResult((IFilterData)new FilterPrimitive<bool>("equals", Equals(source.Value, target.Value)));
    }

    /// <summary>
    /// Inputs other than string, int or double leave the value null, and the comparison then
    /// returns false.
    /// </summary>
    private bool attemptEquals(IFilterData input, IFilterData target)
    {
        // Double text uses the current culture, so the formatting of both sides must agree for a
        // match.
        object v1 = null;
        switch (input as IFilterPrimitive<string>)
        {
            case null:
                {
                    if (input is IFilterPrimitive<int> int32Primitive)
                    {
                        v1 = int32Primitive.Value.ToString();
                        break;
                    }
                    if (input is IFilterPrimitive<double> doublePrimitive)
                    {
                        v1 = doublePrimitive.Value.ToString();
                    }

                    break;
                }
            case { } plainStringPrimitive:
                v1 = plainStringPrimitive.Value?.ToString();
                break;
        }
        object v2 = null;
        switch (target as IFilterPrimitive<string>)
        {
            case null:
                {
                    if (target is IFilterPrimitive<int> int32Primitive)
                    {
                        v2 = int32Primitive.Value.ToString();
                        break;
                    }
                    if (target is IFilterPrimitive<double> doublePrimitive)
                    {
                        v2 = doublePrimitive.Value.ToString();
                    }

                    break;
                }
            case { } plainStringPrimitive:
                v2 = plainStringPrimitive.Value?.ToString();
                break;
        }
        // A null left value never matches, so two unsupported values are not equal even to each
        // other.
        return v1 != null && v1.Equals(v2);
    }
}
