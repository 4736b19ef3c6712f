/*
 * Replaces every occurrence of one substring with another in a string input, taking both
 * substrings from its two arguments.
 */
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class ReplaceFilterMethod : IFilterMethod
    {

        public string Name => "replace";

        /// <summary>
        /// Each argument may be an object primitive, whose value is turned into text with ToString,
        /// or a string primitive. string.Replace compares ordinally and replaces all matches, so
        /// "a-b-c" with "-" and "+" gives "a+b+c".
        /// </summary>
        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {
            if (!(input is IFilterPrimitive<string> inputString))
            {
                throw new FilterHelperException("Can only operate on strings");
            }
            if (args.Length != 2)
            {
                throw new FilterHelperException("Requires 2 arguments");
            }

            string first = null;
            string second = null;

            // These checks test the concrete FilterPrimitive class rather than the interface, so
            // an argument of another primitive type leaves first or second null.
            if (args.First() is FilterPrimitive<object> firstObjectArg)
            {
                first = firstObjectArg.Value.ToString();
            }
            else if (args.First() is FilterPrimitive<string> firstStringArg)
            {
                first = firstStringArg.Value;
            }

            if (args.Last() is FilterPrimitive<object> secondObjectArg)
            {
                second = secondObjectArg.Value.ToString();
            }
            else if (args.Last() is FilterPrimitive<string> secondStringArg)
            {
                second = secondStringArg.Value;
            }

            return Task.FromResult((IFilterData)new FilterPrimitive<string>  (
                                            "result",
                                            inputString.Value.Replace(first, second))
                                        );
        }
    }
}
