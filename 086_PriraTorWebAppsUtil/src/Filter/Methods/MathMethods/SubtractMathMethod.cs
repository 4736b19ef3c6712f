/*
 * Subtracts filter values from a main value after turning each into a decimal, and returns the
 * difference as a result primitive. With no input, the first argument is the main value and the
 * rest are subtracted. With an input, every argument is subtracted from it.
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods.MathMethods
{
    public class SubtractMathMethod : IFilterMethod
    {
        public string Name => "subtract";

        private readonly ILog _logger = LogProvider.For<SubtractMathMethod>();

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            IFilterData mainValue;
            IFilterData[] subtractValues = null;

            if (input == null)
            {
                mainValue = args[0];
                subtractValues = args?.Skip(1)?.ToArray();
            }
            else
            {
                mainValue = input;
                subtractValues = args;
            }

            var normalisedInValue = parseAndNormalise(mainValue).Value;

            // Values are taken off in order. For arguments 10, 3 and 2 with no input, the result
            // is 10 - 3 - 2 = 5. With no values to subtract, the main value comes back unchanged.
            foreach (var v in subtractValues)
            {
                var normalisedValue = parseAndNormalise(v);
                normalisedInValue -= normalisedValue.Value;
            }


            return Task.FromResult((IFilterData)new FilterPrimitive<decimal>("result", normalisedInValue));
        }

        /// <summary>
        /// Strings and object values are parsed with decimal.TryParse under the current culture,
        /// and an unparsable one counts as zero. Int, decimal and double values convert directly,
        /// and null is logged and counted as zero.
        /// </summary>
        private IFilterPrimitive<decimal> parseAndNormalise(IFilterData arg)
        {
            switch (arg)
            {
                case IFilterPrimitive<string> str:
                    return parseStringNumber(str.Value) == null
                        ? new FilterPrimitive<decimal>("number", decimal.Zero)
                        : new FilterPrimitive<decimal>("number", parseStringNumber(str.Value).Value);
                case IFilterPrimitive<object> o:
                    return parseStringNumber(o.Value.ToString()) == null
                        ? new FilterPrimitive<decimal>("number", decimal.Zero)
                        : new FilterPrimitive<decimal>("number", parseStringNumber(o.Value.ToString()).Value);
                case IFilterPrimitive<int> i:
                    return new FilterPrimitive<decimal>("number", i.Value);
                case IFilterPrimitive<decimal> d:
                    return new FilterPrimitive<decimal>("number", d.Value);
                case IFilterPrimitive<double> d:
                    // Converting a double that is NaN or outside decimal's range throws
                    // OverflowException.
                    return new FilterPrimitive<decimal>("number", (decimal)d.Value);
                case null:
                    _logger.Debug("Unable to parse numerical value for placeholder");
                    return new FilterPrimitive<decimal>("number", 0);
                default:
                    return null;
            }
        }

        private decimal? parseStringNumber(string s)
        {
            return decimal.TryParse(s, out var x) ? x : (decimal?)null;
        }
    }
}
