/*
 * Wraps a discover result with its text parsed as a currency amount, so results can be compared by
 * word position and amount.
 */
using PriraTor.Recognition.Text;

namespace PriraTor.Discovery
{
    class CurrencyDiscoverResult : DiscoverResult
    {
        CurrencyDiscoverResult(RecognitionWord[] result_words, string result_text, int found_at_word) : base(result_words, result_text, found_at_word)
        {
            // Text that cannot be parsed gives a Value of 0.00, not an exception.
            Value = CurrencyStringConverter.ToCurrency(result_text, 0.00M);
        }

        internal decimal Value { get; private set; }

        /// <summary>
        /// Two results are equal only when both are non-null and have the same word position and
        /// amount; two nulls count as unequal.
        /// </summary>
        internal static bool IsEqual(CurrencyDiscoverResult result1, CurrencyDiscoverResult result2)
        {
            return result1 != null && result2 != null && result1.FoundAtWord == result2.FoundAtWord && result1.Value == result2.Value;
        }

        internal static CurrencyDiscoverResult Create(DiscoverResult discover_result)
        {
            return new CurrencyDiscoverResult(discover_result.MatchedWords.ToArray(), discover_result.Text, discover_result.FoundAtWord);
        }
    }
}
