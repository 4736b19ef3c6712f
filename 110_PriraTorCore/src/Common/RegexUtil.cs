/*
 * Runs regular expressions over text without letting exceptions escape: failures are logged and
 * turn into a fallback of the unchanged input, false or empty. Replacement rules are a flat list
 * alternating pattern and replacement. Such a list can be stored as one comma-joined string of
 * quoted items and read back, and lists of fewer than two items count as empty. Word searches
 * collect every case-insensitive match, drop those overlapping a skip pattern, note how many
 * whitespace characters precede each, and return the first or last survivor.
 */
using PriraTor.Collections.Extensions;
using PriraTor.Primitives.Extensions;

namespace PriraTor.Core.Common
{
    public static class RegexUtil
    {
        /// <summary>
        /// Each pair works on the previous pair's output, so order matters: ("a+", "b") then ("\s",
        /// "") turn "aa x" into "b x" and then "bx". Any exception, such as an invalid pattern,
        /// returns the original input and discards replacements already made.
        /// </summary>
        public static string ReplacePairs(string input, System.Collections.Generic.IReadOnlyList<string> regex_replace_pairs, System.Text.RegularExpressions.RegexOptions options,
            Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                if (regex_replace_pairs == null)
                {
                    return input;
                }
                string output = input;
                // With an odd-length list the last pattern has no replacement; reading index i + 1
                // then throws and the catch returns the input.
                for (int i = 0; i < regex_replace_pairs.Count; i += 2)
                {
                    // odd indexes are replacements. will be empty string if no replacement required.
                    string regex_find = regex_replace_pairs[i];
                    if (!string.IsNullOrEmpty(regex_find))
                    {
                        // A null replacement is treated as empty, so the match is deleted.
                        output = System.Text.RegularExpressions.Regex.Replace(output, regex_find, regex_replace_pairs[i + 1] ?? string.Empty, options);
                    }
                }
                return output;
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, "{ex}", ex);
            }
            return input;
        }

        /// <summary>
        /// Fewer than two entries serialise to an empty string, just as RegexPairsFromString reads
        /// fewer than two pieces back as an empty list.
        /// </summary>
        public static string RegexPairsToString(this System.Collections.Generic.IEnumerable<string> regex_pairs)
        {
            if (regex_pairs == null || regex_pairs.Count() < 2)
            {
                return string.Empty;
            }
            return string.Join(",", regex_pairs.SurroundWithQuotes("\""));
        }

        public static System.Collections.Generic.IEnumerable<string> RegexPairsFromString(this string regex_string)
        {
            if (string.IsNullOrWhiteSpace(regex_string))
            {
                return new System.Collections.Generic.List<string>(0);
            }
            // The double quote given to SplitExtended is the same character RegexPairsToString
            // wraps each item in.
            System.Collections.Generic.IEnumerable<string> results = regex_string.SplitExtended(",", true, -1, System.StringComparison.CurrentCulture, '\"');
            if (results.Count() < 2)
            {
                return new System.Collections.Generic.List<string>(0);
            }
            return results;
        }

        /// <summary>
        /// Returns false both for no match and for any exception, such as a malformed pattern or
        /// null input, so the two cases cannot be told apart.
        /// </summary>
        public static bool IsMatchNoThrow(this string input, string pattern, System.Text.RegularExpressions.RegexOptions options, Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                return System.Text.RegularExpressions.Regex.IsMatch(input, pattern, options);
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, "{ex}", ex);
            }
            return false;
        }

        /// <summary>
        /// Matches come back in text order, so search_backwards picks the last match in the text.
        /// An empty result means no match or a failed search.
        /// </summary>
        public static string FindFirstMatchingWordUsingRegex(string input_text, string find_regex, string skip_regex, bool search_backwards, Microsoft.Extensions.Logging.ILogger logger)
        {
            System.Collections.Generic.List<WordMatch> word_matches = FindWordsUsingRegex(input_text, find_regex, skip_regex, logger);
            for (int i = 0; i < word_matches.Count; i++)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(logger, $"regex_matches({i}) {word_matches[i].Text} was found at OCR word {word_matches[i].FoundAtIndex}");
            }
            if (word_matches.Count > 0)
            {
                if (search_backwards)
                {
                    return word_matches.Last().Text;
                }
                else
                {
                    return word_matches.First().Text;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Finds words using regex. Can optionally use a second regex to skip words that overlap with the found words. Useful for e.g. finding rego that is actually part of a VIN.
        /// </summary>
        private static System.Collections.Generic.List<WordMatch> FindWordsUsingRegex(string search_text, string find_regex, string skip_regex, Microsoft.Extensions.Logging.ILogger logger)
        {
            try
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(logger, "Searching for words using regex '" + find_regex + "'");

                // Both searches ignore case, and the skip search runs only when skip_regex has
                // non-whitespace content.
                System.Text.RegularExpressions.MatchCollection find_matches = System.Text.RegularExpressions.Regex.Matches(search_text, find_regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                System.Text.RegularExpressions.MatchCollection skip_matches = null;
                if (!string.IsNullOrWhiteSpace(skip_regex))
                {
                    skip_matches = System.Text.RegularExpressions.Regex.Matches(search_text, skip_regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
                System.Collections.Generic.List<WordMatch> found_words = new System.Collections.Generic.List<WordMatch>(find_matches.Count);
                foreach (System.Text.RegularExpressions.Match find_match in find_matches)
                {
                    // FoundAtIndex counts the whitespace characters before the match, which is the
                    // zero-based word index when words are separated by single spaces; in "ABC 123
                    // XYZ" the match XYZ gets 2. WordCount is the match's own whitespace count
                    // plus one.
                    WordMatch found_word = new WordMatch()
                    {
                        Text = find_match.Value,
                        FoundAtIndex = System.Math.Max(0, search_text.Substring(0, find_match.Index).Count(char.IsWhiteSpace)),
                        WordCount = find_match.Value.Count(char.IsWhiteSpace) + 1
                    };
                    if (skip_matches != null)
                    {
                        foreach (System.Text.RegularExpressions.Match skip_match in skip_matches)
                        {
                            // End indices are inclusive, and Max keeps a zero-length match's end
                            // at its start rather than one before it.
                            int skip_end_index = skip_match.Index + System.Math.Max(0, skip_match.Length - 1);
                            int find_end_index = find_match.Index + System.Math.Max(0, find_match.Length - 1);
                            // A find match is dropped when its first or last character lies inside
                            // a skip span; e.g. a match at 5–10 inside a skip match spanning 0–16
                            // is removed.
                            if ((find_match.Index <= skip_end_index && find_match.Index >= skip_match.Index) ||
                            (find_end_index <= skip_end_index && find_end_index >= skip_match.Index))
                            {
                                found_word = null;
                                break;
                            }
                        }
                    }
                    if (found_word is { })
                    {
                        found_words.Add(found_word);
                    }
                }
                return found_words;
            }
            catch (System.Exception ex)
            {
                Microsoft.Extensions.Logging.LoggerExtensions.LogError(logger, "{ex}", ex);
            }
            // After a failure an empty list is returned, never a partial one.
            return [];
        }

        private class WordMatch
        {
            internal required string Text { get; init; }
            internal required int FoundAtIndex { get; init; }
            internal required int WordCount { get; init; }
        }

    }
}
