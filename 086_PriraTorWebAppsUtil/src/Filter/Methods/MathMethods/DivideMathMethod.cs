/*
 * Divides one filter value by another after turning both into decimals, and returns the quotient
 * as a result primitive. With no input, the first two arguments are the dividend and the divisor.
 * With an input, the input is divided by the first argument, and any further arguments are
 * ignored.
 */
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using System.Linq;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods.MathMethods
{
    public class DivideMathMethod : IFilterMethod
    {
        public string Name => "divide";

        private readonly ILog _logger = LogProvider.For<DivideMathMethod>();

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            IFilterData inValue;
            IFilterData divValue;

            if (input == null)
            {
                inValue = args[0];
                divValue = args?.Skip(1)?.FirstOrDefault();
            }
            else
            {
                inValue = input;
                divValue = args?.FirstOrDefault();
            }

            var normalisedInValue = parseAndNormalise(inValue);
            var normalisedDivValue = parseAndNormalise(divValue);

            // A divisor of zero, which includes an unparsable or missing one, yields a null
            // decimal? result rather than throwing. For example, "10" / "abc" gives null, while
            // "10" / "4" gives 2.5.
            if (normalisedDivValue.Value == decimal.Zero)
            {
                return Task.FromResult((IFilterData) new FilterPrimitive<decimal?>("result", null));
            }

            var result = normalisedInValue.Value / normalisedDivValue.Value;
            return Task.FromResult((IFilterData) new FilterPrimitive<decimal>("result", result));
        }

        /// <summary>
        /// Strings and object values are mapped through decimal.TryParse under the current culture,
        /// and a failed parse becomes zero. Int, decimal and double values convert directly, and a
        /// null argument is logged and treated as zero.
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
                    // The cast from double throws OverflowException for NaN, infinities or values
                    // outside decimal's range.
                    return new FilterPrimitive<decimal>("number", (decimal) d.Value);
                case null:
                    _logger.Debug("Unable to parse numerical value for placeholder");
                    return new FilterPrimitive<decimal>("number", 0);
                default:
                    return null;
            }
        }

        private decimal? parseStringNumber(string s)
        {
            return decimal.TryParse(s, out var x) ? x : (decimal?) null;
        }
    }
}
