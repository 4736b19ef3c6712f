/*
 * Finds field values anchored on search terms. It builds a whole-word regex from comma-separated
 * terms, or takes the configured regex as is, and uses OcrRegexSearch to find term matches. Each
 * match is then yielded itself when TargetReturnWordCount is zero. Otherwise target words are
 * looked for above, below, before or after the match, in that fixed order, and the search for that
 * term stops at the first direction whose result validates. Target words are collected along one
 * line until a word limit or a gap wider than a set number of characters is reached, then sorted
 * left to right. Their text then has configured words removed and goes through the output filter
 * before validation. Results are produced lazily as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Discovery.RegexFind;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Recognition.Discovery;
using PriraTor.Recognition.Text;

using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery.SearchProviders
{
    public class DiscoveryBySearchTerms : IMatchStrategy
    {
        private readonly ILogger _logger;
        private readonly PlaceholderReplacer _placeholderReplacer;
        private readonly DiscoveryValidationUtil _validationUtil;

        public string Name => "DiscoverBySearchTermsRegex";

        public DiscoveryBySearchTerms(ILogger logger, PlaceholderReplacer placeholder_replacer, DiscoveryValidationUtil validation_util)
        {
            _logger = logger;
            _placeholderReplacer = placeholder_replacer;
            _validationUtil = validation_util;
        }

        /// <summary>
        /// May yield several results per run, at most one per matched term, in the order
        /// OcrRegexSearch returns the matches.
        /// </summary>
        public IEnumerable<DiscoverResult> Detect(KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile, IOutputTextFilter output_text_filter, OcrLineList search_text_lines, ProfileMatchCount profile_match_count)
        {
            _logger.LogInformation("Started DiscoverBySearchTermsRegex");

            string find_pattern = string.Empty;
            if (!discovery_profile.UseSearchTermsAsRegex)
            {
                // generate multi word search from comma delimited search terms
                string[] search_terms = (discovery_profile.SearchTerms ?? string.Empty).Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < search_terms.Length; i++)
                {
                    // Regex.Escape turns each space into a backslash-space; putting plain spaces
                    // back lets the partial-match rewrite find word boundaries. For example,
                    // "Invoice No." becomes "Invoice No\.".
                    search_terms[i] = Regex.Escape(search_terms[i].Trim()).Replace("\\ ", " ");
                    // Every word after the first becomes an optional group together with its
                    // leading space. For example, "Account Total Due" becomes "Account( Total)?(
                    // Due)?", so "Account" alone also matches.
                    if (discovery_profile.PartialSearchMatch)
                    {
                        //like "Account Total" -> "Account (Total)?"
                        search_terms[i] = Regex.Replace(search_terms[i], "(?<!^)( [^, ]+)", "($1)?");
                    }
                }

                // The lookarounds require whitespace or a string edge on both sides, so a term
                // cannot match inside a longer word. For example, "Total, Amount Due" gives an
                // alternation of "Total" and "Amount Due" between those boundaries.
                find_pattern = @"(?<=(^|\s))(" + string.Join(@"|", search_terms) + @")(?=(\s|$))";
            }
            else
            {
                // replace SearchTerms with a custom RegEx directly
                find_pattern = discovery_profile.SearchTerms ?? string.Empty;
            }

            var skip_pattern = !discovery_profile.UseSkipRegex ? string.Empty : (discovery_profile.SkipRegex ?? string.Empty);

            _logger.LogTrace("Search Terms Find Regex = {Pattern}", find_pattern);
            _logger.LogTrace("Search Terms Skip Regex = {Pattern}", skip_pattern);

            // LocateWordsFromBottom only sets the order in which term matches are found.
            // Target-word directions are chosen separately.
            SearchDirections search_direction = discovery_profile.LocateWordsFromBottom ? SearchDirections.Up : SearchDirections.Down;
            var regex_based_search = new OcrRegexSearch(_logger);
            // Term matching uses the null output filter, so matched term text stays raw. The
            // field's own filter is applied only to target text later.
            var matched_terms = regex_based_search.FindMatches(search_text_lines, find_pattern, search_direction, skip_pattern, NullOutputTextFilter.Instance, null);


            var validation_options = _validationUtil.GetValidationOptionsFromFieldSettings(field, discovery_profile, _placeholderReplacer);
            // Space-separated words from TargetWordContains replace whatever MustContain value the
            // util set, and are then checked during validation.
            if (!string.IsNullOrWhiteSpace(discovery_profile.TargetWordContains))
            {
                var must_contain = discovery_profile.TargetWordContains.Trim();
                validation_options.MustContain = must_contain.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            }

            var find_options = GetFindTargetWordOptionsForField(discovery_profile);

            var contains_skip_string = new TextContainsSkipString(_logger, discovery_profile.SkipWordsContaining, _placeholderReplacer);

            // iterate over each matched term, finding target words nearby
            foreach (DiscoverResult matched_term in matched_terms)
            {
                _logger.LogInformation("Processing search term found at word index {Index}, search term text = '{Text:l}'", matched_term.FoundAtWord, matched_term.Text);

                DiscoverResult search_result = null;
                // In this branch the matched term is yielded without cleansing, filtering or
                // validation.
                if (discovery_profile.TargetReturnWordCount == 0) // only return the matched term
                {
                    _logger.LogInformation("Using search term: '{Text:l}'", matched_term.Text);
                    yield return matched_term;
                }
                else
                {
                    // The list order, Above, Below, Before then After, decides which direction
                    // wins when several are flagged.
                    var direction_list = GetTargetWordSearchDirections(discovery_profile.TargetWordSearchDirection);

                    foreach (var dir in direction_list)
                    {
                        OcrWordList target_words = null;

                        switch (dir)
                        {
                            case TargetWordSearchDirections.Before: // preceding the term on same line
                                target_words = FindTargetWordsOnTermLine(search_text_lines, matched_term, find_options, TargetWordSearchDirections.Before);
                                break;

                            case TargetWordSearchDirections.After: // after the term on same line
                                target_words = FindTargetWordsOnTermLine(search_text_lines, matched_term, find_options, TargetWordSearchDirections.After);
                                break;

                            case TargetWordSearchDirections.Above: // above the term
                                target_words = FindTargetWordsAboveTerm(search_text_lines, matched_term, find_options);
                                break;

                            case TargetWordSearchDirections.Below: // below the term
                                target_words = FindTargetWordsBelowTerm(search_text_lines, matched_term, find_options);
                                break;
                        }

                        // A null list means nothing was found in that direction. The skip-string
                        // check covers the combined target text, which includes the term words
                        // when they were added.
                        if (target_words != null && !contains_skip_string.Evaluate(target_words.Text))
                        {
                            string result_text = CleanseSearchResultText(discovery_profile, target_words.Text, output_text_filter);
                            // FoundAtWord is the page index of the first word in the list. When
                            // term words were prepended, that is the first term word.
                            int search_term_index = search_text_lines.IndexOfWord(target_words[0]);
                            search_result = new DiscoverResult(target_words.ToArray(), result_text, search_term_index);
                            _logger.LogInformation("Validating search result found at word index {Index}, search result text = {Text}", search_result.FoundAtWord, search_result.Text);
                            if (_validationUtil.ValidateSearchResult(search_result, validation_options))
                            {
                                _logger.LogInformation("Keeping validated search result");
                                yield return search_result;

                                // have found a validated result, no need to process other target directions for this term
                                break;
                            }
                        }
                        // not a validate result, try next target word direction
                    }
                }
            }
            _logger.LogInformation("Finished DiscoverBySearchTermsRegex");
        }

        /// <summary>
        /// After starts from the word right of the term's last word, and Before from the word left
        /// of its first word. Null is returned when the term sits at that end of its line. Words
        /// are then gathered outward from there along the same line.
        /// </summary>
        private OcrWordList FindTargetWordsOnTermLine(OcrLineList search_text_lines, DiscoverResult search_term, FindTargetWordOptions find_options, TargetWordSearchDirections search_direction)
        {
            // find the word on same line before or after search term
            bool search_forward = true;
            RecognitionWord start_word = null;
            RecognitionWord first_target_word = null;
            OcrWordList search_line = null;
            int pos = -1;

            switch (search_direction)
            {
                case TargetWordSearchDirections.After:
                    start_word = search_term.MatchedWords[search_term.MatchedWords.Count - 1];
                    search_line = search_text_lines.GetLineByWord(start_word);
                    pos = search_line.IndexOf(start_word) + 1;
                    if (pos < search_line.Count)
                    {
                        first_target_word = search_line[pos];
                        search_forward = true;
                    }
                    break;

                case TargetWordSearchDirections.Before:
                    start_word = search_term.MatchedWords[0];
                    search_line = search_text_lines.GetLineByWord(start_word);
                    pos = search_line.IndexOf(start_word) - 1;
                    if (pos >= 0)
                    {
                        first_target_word = search_line[pos];
                        search_forward = false;
                    }
                    break;
            }

            if (first_target_word == null)
            {
                return null;
            }

            OcrWordList line_to_return = GetTargetWordsOnLine(search_line, first_target_word, search_forward, find_options.TargetWordLimit, find_options.MaxGapCharacters);

            if (find_options.IncludeSearchTermWords)
            {
                // Because target words come back sorted left to right, adding the term words at
                // the front or end keeps the combined list in reading order.
                if (search_forward)
                {
                    // prepend matched term
                    line_to_return.InsertRange(0, search_term.MatchedWords);
                }
                else
                {
                    // append matched term
                    line_to_return.AddRange(search_term.MatchedWords);
                }
            }

            return line_to_return;
        }

        /// <summary>
        /// Converts the flag combination into an ordered list. The order of the checks below, not
        /// the flag values, sets the order in which directions are tried.
        /// </summary>
        private static List<TargetWordSearchDirections> GetTargetWordSearchDirections(TargetWordSearchDirections search_direction_flags)
        {
            List<TargetWordSearchDirections> direction_list = new List<TargetWordSearchDirections>();
            if (search_direction_flags.HasFlag(TargetWordSearchDirections.Above))
            {
                direction_list.Add(TargetWordSearchDirections.Above);
            }

            if (search_direction_flags.HasFlag(TargetWordSearchDirections.Below))
            {
                direction_list.Add(TargetWordSearchDirections.Below);
            }

            if (search_direction_flags.HasFlag(TargetWordSearchDirections.Before))
            {
                direction_list.Add(TargetWordSearchDirections.Before);
            }

            if (search_direction_flags.HasFlag(TargetWordSearchDirections.After))
            {
                direction_list.Add(TargetWordSearchDirections.After);
            }

            return direction_list;
        }

        /// <summary>
        /// Searches a band of the term's width directly above it, up to five term heights tall but
        /// clamped at the page top. For example, a term at Top 300 with Height 20 gives Y 200 and
        /// Height 100, while a term at Top 40 gives Y 0 and Height 40.
        /// </summary>
        private OcrWordList FindTargetWordsAboveTerm(OcrLineList search_text_lines, DiscoverResult search_term, FindTargetWordOptions find_options)
        {
            Rectangle target_area = search_term.Area;
            target_area.Height = Math.Min(search_term.Area.Top, search_term.Area.Height * 5);
            target_area.Y = Math.Max(0, search_term.Area.Top - target_area.Height);

            // The nearest word is the one whose bottom is closest to the band's bottom and whose
            // left edge is closest to the term's left edge, measured as the sum of both distances.
            RecognitionWord first_target_word = search_text_lines.Words.Where(word => word.Area.IntersectsWith(target_area)).OrderBy(word => Math.Abs(target_area.Bottom - word.Area.Bottom) + Math.Abs(target_area.Left - word.Left)).FirstOrDefault();
            if (first_target_word == null)
            {
                return null;
            }

            var line_to_target = search_text_lines.GetLineByWord(first_target_word);

            int pos = line_to_target.IndexOf(first_target_word);
            // When the word has neighbours on both sides and the gap to its left neighbour is
            // within the limit, the start moves one word left. This lets a value whose second word
            // aligned better still begin at its first word.
            if (pos > 0 && pos < line_to_target.Count - 1)
            {
                var word_before = line_to_target[pos - 1];
                if (!DetectStopGapBetweenWords(first_target_word, word_before, find_options.MaxGapCharacters))
                {
                    first_target_word = word_before;
                }
            }

            OcrWordList search_result = GetTargetWordsOnLine(line_to_target, first_target_word, true, find_options.TargetWordLimit, find_options.MaxGapCharacters);

            if (find_options.IncludeSearchTermWords)
            {
                // prepend matched term
                search_result.InsertRange(0, search_term.MatchedWords);
            }
            return search_result;
        }

        /// <summary>
        /// The band starts at the term's bottom edge and is five term heights tall, with no clamp.
        /// The nearest word is chosen by vertical distance alone.
        /// </summary>
        private OcrWordList FindTargetWordsBelowTerm(OcrLineList search_text_lines, DiscoverResult search_term, FindTargetWordOptions find_options)
        {
            Rectangle target_area = search_term.Area;
            target_area.Height = search_term.Area.Height * 5;
            target_area.Y = search_term.Area.Bottom;

            RecognitionWord first_target_word = search_text_lines.Words.Where(word => word.Area.IntersectsWith(target_area)).OrderBy(word => Math.Abs(target_area.Top - word.Top)).FirstOrDefault();
            if (first_target_word == null)
            {
                return null;
            }

            var line_to_target = search_text_lines.GetLineByWord(first_target_word);
            int pos = line_to_target.IndexOf(first_target_word);
            // Same one-word leftward adjustment as in the search above the term.
            if (pos > 0 && pos < line_to_target.Count - 1)
            {
                var word_before = line_to_target[pos - 1];
                if (!DetectStopGapBetweenWords(first_target_word, word_before, find_options.MaxGapCharacters))
                {
                    first_target_word = word_before;
                }
            }

            OcrWordList search_result = GetTargetWordsOnLine(line_to_target, first_target_word, true, find_options.TargetWordLimit, find_options.MaxGapCharacters);

            if (find_options.IncludeSearchTermWords)
            {
                // prepend matched term
                search_result.InsertRange(0, search_term.MatchedWords);
            }
            return search_result;
        }

        /// <summary>
        /// When ResultWordsStopAtGap is off, MaxGapCharacters stays 0, which
        /// DetectStopGapBetweenWords treats as no gap limit.
        /// </summary>
        private static FindTargetWordOptions GetFindTargetWordOptionsForField(DiscoveryProfileConfiguration discovery_profile)
        {
            FindTargetWordOptions options = new FindTargetWordOptions();
            options.IncludeSearchTermWords = discovery_profile.ResultIncludesFoundSearchTerms;
            options.TargetWordLimit = discovery_profile.TargetReturnWordCount;
            if (discovery_profile.ResultWordsStopAtGap)
            {
                options.MaxGapCharacters = discovery_profile.MinimumNumberOfGapCharacters;
            }
            return options;
        }

        /// <summary>
        /// Horizontal gap from the right edge of the leftmost word to the left edge of the other;
        /// the result is negative when the words overlap. For example, Right 50 and Left 60 give a
        /// gap of 10.
        /// </summary>
        private static int DistanceBetweenWords(RecognitionWord word1, RecognitionWord word2)
        {
            if (word1.Area.Left < word2.Area.Left)
            {
                return word2.Area.Left - word1.Area.Right;
            }
            else
            {
                return word1.Area.Left - word2.Area.Right;
            }
        }

        /// <summary>
        /// The gap limit is measured in average character widths of word1. For example, width 80
        /// over 8 characters is 10 px, so a 3-character limit allows 30 and a gap of 31 stops.
        /// </summary>
        private static bool DetectStopGapBetweenWords(RecognitionWord word1, RecognitionWord word2, int max_gap_characters)
        {
            if (max_gap_characters == 0)
            {
                return false;
            }
            double avg_char_width = (double)word1.Width / (double)word1.Text.Length;
            double max_distance = Math.Round(max_gap_characters * avg_char_width, 2);
            var distance = DistanceBetweenWords(word1, word2);
            return (distance > max_distance);
        }

        /// <summary>
        /// Starts at the first target word and adds words in the chosen direction. Collection stops
        /// after a word whose next neighbour is past the gap limit, or once the word limit is
        /// reached; a limit of zero or less means no count limit. For example, on line A B C D,
        /// starting at B forward with a limit of 2 gives B and C.
        /// </summary>
        private static OcrWordList GetTargetWordsOnLine(OcrWordList search_line, RecognitionWord first_target_word, bool search_forward, int target_word_limit, int char_gap_limit)
        {
            OcrWordList words = new OcrWordList();
            var pos = search_line.IndexOf(first_target_word);
            var increment = search_forward ? +1 : -1;
            bool gap_stop = false;
            for (var i = pos; (i >= 0 && i < search_line.Count && !gap_stop); i += increment)
            {
                RecognitionWord this_word = search_line[i];
                var next_pos = i + increment;
                words.Add(this_word);
                if (next_pos >= 0 && next_pos < search_line.Count && DetectStopGapBetweenWords(this_word, search_line[next_pos], char_gap_limit))
                {
                    gap_stop = true;
                }
                if (target_word_limit > 0 && words.Count >= target_word_limit)
                {
                    gap_stop = true;
                }
            }

            // Sorting puts backward-collected words back into reading order.
            words.SortLeftToRight();

            return words;
        }

        /// <summary>
        /// Each comma-separated entry is removed as a case-insensitive substring anywhere in the
        /// text, not as a whole word, and entries are not trimmed. For example, "Total:" turns
        /// "Total: 100" into " 100". The output filter then runs on what remains.
        /// </summary>
        private static string CleanseSearchResultText(DiscoveryProfileConfiguration discovery_profile, string input_text, IOutputTextFilter output_text_filter)
        {
            if (!string.IsNullOrWhiteSpace(discovery_profile.RemoveWordsMatching))
            {
                string[] remove_words_matching = discovery_profile.RemoveWordsMatching.Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);

                foreach (string remove_word in remove_words_matching)
                {
                    input_text = input_text.Replace(remove_word, string.Empty, System.StringComparison.InvariantCultureIgnoreCase);
                }
            }

            return output_text_filter.Filter(input_text);
        }

        /// <summary>
        /// Per-call target-word settings. A zero TargetWordLimit or MaxGapCharacters disables that
        /// stop condition.
        /// </summary>
        private struct FindTargetWordOptions
        {
            public int TargetWordLimit;
            public bool IncludeSearchTermWords;
            public int MaxGapCharacters;
        }
    }
}
