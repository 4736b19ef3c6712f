/*
 * Multiplies filter values after turning each into a decimal, and returns the product as a result
 * primitive. Every argument is a factor, and a non-null input is appended as one more factor.
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods.MathMethods
{
    public class MultiplyMathMethod : IFilterMethod
    {
        public string Name => "multiply";

        private readonly ILog _logger = LogProvider.For<MultiplyMathMethod>();

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            var innerValues = args.Select(y => parseAndNormalise(y)).ToArray();

            if (input != null)
            {
                var normalisedInput = parseAndNormalise(input);
                innerValues = innerValues.Append(normalisedInput).ToArray();
            }

            // Starting from one means that no factors give 1. With arguments "2" and "3" and input
            // 4, the loop gives 1*2*3*4 = 24. Any unparsable or null factor counts as zero, which
            // makes the product 0.
            var result = decimal.One;

            foreach (var o in innerValues)
            {
                // Decimal multiplication throws OverflowException if the product exceeds decimal's
                // range.
                result *= o.Value;
            }

            return Task.FromResult((IFilterData)new FilterPrimitive<decimal>("result", result));
        }

        /// <summary>
        /// Strings and object values go through decimal.TryParse under the current culture, and a
        /// failed parse becomes zero. Int, decimal and double values convert directly, and null is
        /// logged and treated as zero.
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
