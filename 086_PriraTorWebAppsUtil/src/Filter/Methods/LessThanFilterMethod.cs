/*
 * Tests whether the input is strictly less than the single argument, with both converted to
 * doubles by parseAndNormalise. Numeric text and object values are parsed, ints and doubles are
 * used as numbers, and null or unparsable text becomes 0. The answer is a boolean primitive named
 * "lessThan".
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods;

public class LessThanFilterMethod : IFilterMethod
{
    public string Name => "lessThan";
    private readonly ILog _logger = LogProvider.For<LessThanFilterMethod>();
    /// <summary>
    /// Null input, or any argument count but one, yields a null task rather than false. The input
    /// is converted first, so unsupported input throws before the argument count is checked.
    /// </summary>
    public Task<IFilterData> Execute(IFilterData input = default, params IFilterData[] args)
    {
        if (input == null) return null;

        var lhs = parseAndNormalise(input);

        if (args.Length != 1)
        {
            return null;
        }

        var rhs = args.Select(parseAndNormalise).First();

        return Task.FromResult((IFilterData)new FilterPrimitive<bool>("lessThan", (lhs.Value < rhs.Value)));
    }
        
    /// <summary>
    /// Empty or non-numeric text falls back to 0, so "" compared with 1 is true, and "2" compared
    /// with 2 is false because the test is strict.
    /// </summary>
    private IFilterPrimitive<double> parseAndNormalise(IFilterData arg)
    {
        switch (arg)
        {
            case IFilterPrimitive<string> stringArg:
            {
                return parseStringNumber(stringArg.Value) == null ? new FilterPrimitive<double> ( "number", 0) : new FilterPrimitive<double> ( "number", parseStringNumber(stringArg.Value).Value );
            }

            case IFilterPrimitive<object> objArg:
            {
                return parseStringNumber(objArg.Value.ToString()) == null ? new FilterPrimitive<double> ( "number", 0) : new FilterPrimitive<double> ( "number", parseStringNumber(objArg.Value.ToString()).Value );
            }

            case IFilterPrimitive<int> intArg:
                return new FilterPrimitive<double> ( "number", intArg.Value );

            case IFilterPrimitive<double> doubleArg:
                return new FilterPrimitive<double> ( "number", doubleArg.Value );

            case null:
                _logger.Debug("Unable to parse numerical value for placeholder");
                return new FilterPrimitive<double> ( "number", 0);

        }

        throw new InvalidOperationException("Can only normalise primitive");
    }

    /// <summary>
    /// Uses the current culture's number format, so "1.5" may not parse where the comma is the
    /// decimal separator.
    /// </summary>
    private double? parseStringNumber(string s)
    {
        if (double.TryParse(s, out var i))
        {
            return i;
        }

        return null;
    }
        
}
