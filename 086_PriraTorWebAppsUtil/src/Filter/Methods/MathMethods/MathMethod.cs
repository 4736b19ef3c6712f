/*
 * Dispatches a math operation named by the first argument to the add, divide, multiply or subtract
 * method, matching the name case-insensitively. The remaining arguments are passed on with no
 * input, and this method's own input parameter is not used.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Logging;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods.MathMethods
{
    public class MathMethod : IFilterMethod
    {
        public string Name => "math";

        private readonly ILog _logger = LogProvider.For<MathMethod>();

        public Task<IFilterData> Execute(IFilterData input = null, params IFilterData[] args)
        {
            if(args.Length == 0)
            {
                throw new ArgumentNullException(nameof(args));
            }

            // The name must be a concrete FilterPrimitive<string>, and any other data type throws
            // ArgumentException.
            if(!(args[0] is FilterPrimitive<string> method))
            {
                throw new ArgumentException("Invalid method parameter");
            }

            // Because input is passed as null, the first remaining argument becomes the main
            // value. For example, math("Divide", "9", "3") divides 9 by 3 and gives 3.
            var innerArgs = args?.Skip(1).ToArray();

            switch (method.Value?.ToLower())
            {
                case "add":
                    return new AddMathMethod().Execute(null, innerArgs);
                case "divide":
                    return new DivideMathMethod().Execute(null, innerArgs);
                case "multiply":
                    return new MultiplyMathMethod().Execute(null, innerArgs);
                case "subtract":
                    return new SubtractMathMethod().Execute(null, innerArgs);
                default:
                    throw new ArgumentOutOfRangeException("Unable to find type of math operation");
            }
        }
    }
}
