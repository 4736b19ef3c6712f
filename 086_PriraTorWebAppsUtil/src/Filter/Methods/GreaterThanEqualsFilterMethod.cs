/*
 * Compares the input with a single argument as numbers and returns a boolean primitive that is
 * true when input >= argument. Both sides are first normalised to doubles. Strings and object
 * values are parsed, ints and doubles are widened, and null or unparsable text counts as 0.
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class GreaterThanEqualsFilterMethod : IFilterMethod
    {
        public string Name => "greaterThanEquals";

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            // Without input, or with anything other than exactly one argument, the method returns
            // null in place of a task.
            if (input == null)
                return null;

            var a = parseAndNormalise(input);
            if (args.Length != 1)
                return null;

            // Only the single argument is normalised, so this equals calling parseAndNormalise on
            // args[0].
            var b = args.Select(parseAndNormalise).First();

            return Task.FromResult((IFilterData)new FilterPrimitive<bool>("greaterThanEquals", a.Value >= b.Value, null, null));
        }

        private IFilterPrimitive<double> parseAndNormalise(IFilterData arg)
        {
            // The string case is tested before the object case, so a string primitive is parsed
            // from its Value directly. Example: "abc" does not parse and becomes 0, so "abc" >= 0
            // is true.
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
            throw new System.InvalidOperationException("Can only normalise primitive");
        }

        private double? parseStringNumber(string s)
        {
            // double.TryParse without a format provider uses the current culture, so the decimal
            // separator follows the thread's culture.
            if (double.TryParse(s, out var result))
                return result;

            return null;
        }

        private readonly ILog _logger = LogProvider.For<GreaterThanFilterMethod>();
    }
}
