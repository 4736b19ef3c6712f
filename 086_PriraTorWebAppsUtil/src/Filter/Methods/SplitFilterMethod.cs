/*
 * Splits a string input on a separator and returns the piece at a 1-based position as a "result"
 * string. args[0] is the separator text and args[1] the position, given as an int or an
 * object-wrapped int. Example: "a,b,c" split on "," at position 2 gives "b".
 */
using PriraTor.WebApps.Util.Filter.Data;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class SplitFilterMethod : IFilterMethod
    {
        public string Name => "split";

        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {
            // IFilterPrimitive is covariant, so a string-typed primitive passes this cast as well
            // as a string wrapped as an object primitive.
            var str = (input as IFilterPrimitive<object>)?.Value as string;

            if (str == null)
            {
                throw new FilterHelperException("Split can only operate on string types.");
            }

            // Both separator and position are needed, and any third or later argument is never
            // read.
            if (args.Length < 2)
            {
                throw new FilterHelperException("Incorrect number of arguments");
            }

            var splitOn = (args[0] as IFilterPrimitive<object>)?.Value as string;

            if (splitOn == null)
            {
                throw new FilterHelperException("Can only split on string types.");
            }

            var index = GetSplitIndex(args);
           
            if (index < 1)
            {
                throw new FilterHelperException("Can only split on positive non-zero position");
            }

            // Empty input returns empty text once the position has been checked, so any position
            // of 1 or more is accepted for it.
            if (str == string.Empty)
            {
                return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", str));
            }

            // StringSplitOptions.None keeps empty pieces, so "a,,b" at position 2 gives an empty
            // string. The position must not exceed the number of pieces, or the array index
            // throws.
            var result = str.Split(new[] {splitOn}, System.StringSplitOptions.None)[index - 1];

            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", result));
        }

        private static int GetSplitIndex(IFilterData[] args)
        {
            var arg = args[1];

            return arg switch
            {
                IFilterPrimitive<object> { Value: int } i => (int)i.Value,
                IFilterPrimitive<int> intType => intType.Value,
                _ => throw new FilterHelperException("Cannot use index provided for filter")
            };
        }
    }
}
