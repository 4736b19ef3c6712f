/*
 * Adds numbers. Each argument, then the optional input, is turned into a decimal by
 * parseAndNormalise, and the decimals are summed into one decimal primitive named "result".
 * Strings and object-wrapped values are parsed with decimal.TryParse. Text that does not parse
 * counts as zero, and so does a null entry. Example: args "2.5" and int 3 with input "abc" give
 * 2.5 + 3 + 0 = 5.5.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Filter.Methods.MathMethods
{
    public class AddMathMethod : IFilterMethod
    {
        private readonly ILog _logger = LogProvider.For<AddMathMethod>();
        
        public string Name => "add";
        
        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            var enumerated = args.Select(y => parseAndNormalise(y)).ToArray();

            // A null input is left out of the sum rather than counted as zero, while a null
            // argument reaches the null case below and counts as zero.
            if (input != null)
            {
                var normalised = parseAndNormalise(input);
                enumerated = enumerated.Append(normalised).ToArray();
            }

            return Task.FromResult((IFilterData)new FilterPrimitive<decimal>("result",
                enumerated.Sum(y => y.Value)));
        }

        private IFilterPrimitive<decimal> parseAndNormalise(IFilterData arg)
        {
            switch (arg)
            {
                case IFilterPrimitive<string> str:
                    var num = parseStringNumber(str.Value);
                    return num.HasValue ? new FilterPrimitive<decimal>("number", parseStringNumber(str.Value)!.Value) : new FilterPrimitive<decimal>("number", 0);
                case IFilterPrimitive<object> obj:
                    return parseStringNumber(obj.Value.ToString()) == null
                        ? new FilterPrimitive<decimal>("number", parseStringNumber("0")!.Value) : new FilterPrimitive<decimal>("number", parseStringNumber(obj.Value.ToString())!.Value);
                case IFilterPrimitive<int> integer:
                    return new FilterPrimitive<decimal>("number", integer.Value);
                case IFilterPrimitive<decimal> deci:
                    return new FilterPrimitive<decimal>("number", deci.Value);
                // The explicit double-to-decimal cast throws OverflowException for NaN, infinity
                // or values outside decimal's range.
                case IFilterPrimitive<double> dbl:
                    return new FilterPrimitive<decimal>("number", (decimal)dbl.Value);
                case null:
                    _logger.Debug("Unable to parse numerical value for placeholder");
                    return new FilterPrimitive<decimal>("number", 0);
                default:
                    return null;
            }
        }

        private decimal? parseStringNumber(string s)
        {
            // Parsing follows the current culture's number format.
            return decimal.TryParse(s, out var r) ? r : null;
        }
    }
}
