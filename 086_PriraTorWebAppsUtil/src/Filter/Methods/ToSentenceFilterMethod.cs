/*
 * Capitalises the start of each sentence in a string input. It targets a lowercase a-z letter at
 * the very start and the first character after ".", "?" or "!" plus whitespace. Other letters keep
 * their case, so "hello. world? yes" becomes "Hello. World? Yes".
 */
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using PriraTor.WebApps.Util.Filter.Data;

namespace PriraTor.WebApps.Util.Filter.Methods
{
    public class ToSentenceFilterMethod : IFilterMethod
    {
        public string Name => "toSentence";

        public Task<IFilterData> Execute(IFilterData input, params IFilterData[] args)
        {

            if (input is not IFilterPrimitive<string> str)
            {
                throw new FilterHelperException("Can only operate on strings");
            }

            // Empty or null text yields an empty result.
            if (string.IsNullOrEmpty(str.Value))
                return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", string.Empty));

            var regex = new Regex(@"(^[a-z])|[?!\.]\s+(.)", RegexOptions.ExplicitCapture);
            // Upper-casing the whole match leaves the punctuation and whitespace in it as they
            // were.
            var result = regex.Replace(str.Value, s => s.Value.ToUpper());

            return Task.FromResult((IFilterData)new FilterPrimitive<string>("result", result));
        }
    }
}
