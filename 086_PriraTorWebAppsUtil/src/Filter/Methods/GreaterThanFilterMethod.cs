/*
 * Compares the input with a single argument as numbers and returns a boolean primitive that is
 * true only when input > argument. Both sides are normalised to doubles first, and null or
 * unparsable values count as 0.
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class GreaterThanFilterMethod : IFilterMethod
{
    public string Name => "greaterThan";

    public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
    {
        // Without input, or with anything other than exactly one argument, null is returned in
        // place of a task.
        if (input == null)
            return null;

        // The input is normalised before the argument count is checked, so an input type with no
        // matching case throws even when the count is wrong.
        var a = parseAndNormalise(input);
        if (args.Length != 1)
            return null;

        var b = args.Select(parseAndNormalise).First();

        // Example: input "5" against argument 5 gives 5 > 5, which is false, while
        // greaterThanEquals would give true.
        return Task.FromResult((IFilterData)new FilterPrimitive<bool>("greaterThan", a.Value > b.Value, null, null));
    }

    #region

    private IFilterPrimitive<double> parseAndNormalise(IFilterData arg)
    {
        switch (arg)
        {
            case IFilterPrimitive<string> s:
                if (parseStringNumber(s.Value) == null)
                    return new FilterPrimitive<double>("number", 0, null, null);
                else return new FilterPrimitive<double>("number", parseStringNumber(s.Value).Value, null, null);
            case IFilterPrimitive<object> o:
                if (parseStringNumber(o.Value.ToString()) == null)
                    return new FilterPrimitive<double>("number", 0, null, null);
                else return new FilterPrimitive<double>("number", parseStringNumber(o.Value.ToString()).Value, null, null);
            case IFilterPrimitive<int> i:
                return new FilterPrimitive<double>("number", i.Value, null, null);
            case IFilterPrimitive<double> d:
                return new FilterPrimitive<double>("number", d.Value, null, null);
            // A null value is logged at debug level and compared as zero.
            case null:
                _logger.Debug("Unable to parse numerical value for placeholder");
                return new FilterPrimitive<double>("number", 0, null, null);
        }
        // A type that matches none of the cases throws InvalidOperationException.
        throw new System.InvalidOperationException("Can only normalise primitive");
    }

    private double? parseStringNumber(string s)
    {
        if (double.TryParse(s, out var result))
            return result;

        return null;
    }

    private readonly ILog _logger = LogProvider.For<GreaterThanFilterMethod>();

    #endregion
}
