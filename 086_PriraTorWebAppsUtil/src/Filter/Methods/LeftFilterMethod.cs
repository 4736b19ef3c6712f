/*
 * Returns the leading characters of a string input, up to the count given as the single argument,
 * or the whole string when it is shorter.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class LeftFilterMethod : IFilterMethod
    {
        /// <summary>
        /// Non-string input throws, while a wrong argument count returns a null task instead. For
        /// example, "abcdef" with 3 gives "abc", and "ab" with 3 gives "ab".
        /// </summary>
        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {
            if (!(input is IFilterPrimitive<string> inputString))
            {
                throw new FilterHelperException("Can only operate on strings");
            }

            if (args.Length != 1)
            {
                return null;
            }


            var splitIndex = GetSplitIndex(args);

            var tok = inputString.Value.Length < splitIndex ? inputString.Value : inputString.Value.Substring(0, splitIndex);

            return Task.FromResult( (IFilterData)new FilterPrimitive<string>("result", tok));
        }

        /// <summary>
        /// Accepts the count as an int primitive or as an object primitive holding a boxed int; a
        /// string such as "3" or a double is rejected with an exception.
        /// </summary>
        private static int GetSplitIndex(IFilterData[] args)
        {
            switch (args[0])
            {
                case IFilterPrimitive<object> indexPrimitive when indexPrimitive.Value is int:
                    return (int) indexPrimitive.Value;
                case IFilterPrimitive<int> indexPrimitive:
                    return indexPrimitive.Value;
            }

            throw new FilterHelperException("Cannot use index provided for filter");
        }

        public string Name { get; } = "left";
    }
    
}
