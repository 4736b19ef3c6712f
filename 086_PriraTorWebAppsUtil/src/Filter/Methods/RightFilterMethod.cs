/*
 * Returns the last n characters of a string input, where n comes from the single argument as an
 * int or an object-wrapped int. Text shorter than n is returned whole, so "hello" with 3 gives
 * "llo" and with 10 gives "hello".
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Filter.Runtime;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class RightFilterMethod : IFilterMethod
    {
        public string Name { get; } = "right";
        
        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {
            if (input is not IFilterPrimitive<string> str)
            {
                throw new FilterHelperException("Can only operate on strings");
            }
            
            // Anything other than exactly one argument returns null instead of a task.
            if (args.Length != 1)
            {
                return null;
            }

            var index = GetSplitIndex(args);

            // The from-end range ^index.. takes the final index characters. An index equal to the
            // length yields the whole string, and 0 yields an empty string.
            var result = str.Value.Length < index ? str.Value : str.Value[^index..];
            
            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", result));
        }
        
        private static int GetSplitIndex(IFilterData[] args)
        {
            var arg = args[0];

            return arg switch
            {
                IFilterPrimitive<object> { Value: int } i => (int)i.Value,
                IFilterPrimitive<int> intType => intType.Value,
                _ => throw new FilterHelperException("Cannot use index provided for filter")
            };
        }
    }
}
