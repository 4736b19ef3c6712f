/*
 * Picks field values by word position alone. It walks the OCR words from the first or the last
 * word and rejects words that are blank, outside the configured length bounds or not of the
 * configured data type. It also drops words caught by the skip-string check or the skip regex.
 * Each surviving word's text goes through the output text filter, and the word is yielded only if
 * the validation util accepts it. Profile settings are first copied into a private DiscoverOptions
 * struct, which sets the direction, the word limit and the per-word checks. Because Detect is an
 * iterator, none of this runs until the caller enumerates the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Placeholders;
using PriraTor.Recognition.Discovery;
using PriraTor.Recognition.Text;

using Microsoft.Extensions.Logging;

namespace PriraTor.Discovery.SearchProviders
{
    public class DiscoverByPosition : IMatchStrategy
    {
        private readonly ILogger _logger;
        private readonly PlaceholderReplacer _placeholderReplacer;
        private readonly DiscoveryValidationUtil _validationUtil;
        /// <summary>
        /// Data-type patterns used by IsPositionWordValid. Each is anchored at both ends, so the
        /// whole word must match. All are applied with IgnoreCase, so [A-Z] also accepts lowercase
        /// letters.
        /// </summary>
        private const string VALIDATE_ALPHA_REGEX = @"^[A-Z]+$";
        private const string VALIDATE_NUMERIC_REGEX = @"^[0-9]+$";
        private const string VALIDATE_ALPHANUMERIC_REGEX = @"^[A-Z0-9-]+$";
        /// <summary>
        /// Requires a first character that is a letter, digit, slash or dash, and at most four
        /// leading letters followed by a non-letter. It also needs a run of at least four digits,
        /// word characters then an optional single slash or dash then digits up to the end, and a
        /// final digit. For example, "INV-12345" passes.
        /// </summary>
        private const string VALIDATE_INVOICE_NO_REGEX = @"^(?=[A-Z0-9/-]+)(?=[A-Z]{0,4}[^A-Z]+)(?=.*\d{4,}.*)(?=\w+[/-]?\d+$).+\d$";
        /// <summary>
        /// Accepts a compact day-month-year form such as "01012024", or day-month-year and
        /// month-day-year forms with separators. Those forms allow numeric or named months and
        /// optional ordinal suffixes, so "5th Jan 2024" passes.
        /// </summary>
        private const string VALIDATE_DATE_REGEX = @"^(([12]\d|3[01]|0[1-9])(1[012]|0[1-9])(\d{4}|'?\d{2})|([12]\d|3[01]|0?[1-9]) ?(st|nd|rd|th)?( ?[-/\\\. ] ?)(1[012]|0?[1-9]|Jan[a-z]*|Feb[a-z]*|Mar[a-z]*|Apr[a-z]*|May|June?|July?|Aug[a-z]*|Sep[a-z]*|Oct[a-z]*|Nov[a-z]*|Dec[a-z]*)( ?[-/\\\., ] ?)(\d{4}|'?\d{2})|(Jan[a-z]*|Feb[a-z]*|Mar[a-z]*|Apr[a-z]*|May|June?|July?|Aug[a-z]*|Sep[a-z]*|Oct[a-z]*|Nov[a-z]*|Dec[a-z]*)( ?[-/\\\., ] ?)([12]\d|3[01]|0?[1-9]),? ?(st|nd|rd|th)?( ?[-/\\\. ] ?)(\d{4}|'?\d{2}))$";
        /// <summary>
        /// Accepts an optional "A" or "AUD" prefix, an optional dollar sign, at most nine integer
        /// digits with optional thousands commas, and exactly two decimals. For example,
        /// "$1,234.56" and "1234.56" pass, but "1234" fails for lack of cents.
        /// </summary>
        private const string VALIDATE_CURRENCY_REGEX = @"^(A|AUD)?\$?\d{1,3}(,?\d{3}(,?\d{3})?)?\.\d\d$";
        public string Name => "DiscoverByPosition";

        public DiscoverByPosition(ILogger logger, PlaceholderReplacer placeholder_replacer, DiscoveryValidationUtil validation_util)
        {
            _logger = logger;
            _placeholderReplacer = placeholder_replacer;
            _validationUtil = validation_util;
        }

        /// <summary>
        /// Yields results in scan order. Every yielded result has already passed both the per-word
        /// checks and the validation util.
        /// </summary>
        public IEnumerable<DiscoverResult> Detect(KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile, IOutputTextFilter output_text_filter, OcrLineList search_text_lines, ProfileMatchCount profile_match_count)
        {
            DiscoverOptions discover_options = GetDiscoverOptionsFromFieldSettings(discovery_profile);

            ValidationOptions validation_options = _validationUtil.GetValidationOptionsFromFieldSettings(field, discovery_profile, _placeholderReplacer);

            var search_words = search_text_lines.Words;
            int search_limit = search_words.Count;
            // A limit of zero or less means scan every word. Otherwise the limit is capped at the
            // word count, so with 200 words and a limit of 10 only 10 words are examined.
            if (discover_options.SearchWordLimit > 0)
            {
                search_limit = Math.Min(search_words.Count, discover_options.SearchWordLimit);
            }

            int search_count = 0;
            int search_step = 0;
            int search_start = 0;
            // Down starts at index 0 and steps forward. Up starts at the last word and steps back,
            // so with 50 words the indices visited are 49, 48, 47 and so on.
            if (discover_options.SearchDirection == SearchDirections.Down)
            {
                search_step = 1;
                search_start = 0;
            }
            else
            {
                search_step = -1;
                search_start = search_words.Count - 1;
            }

            Regex skip_regex = null;
            // The skip regex is built once per call rather than per word, and its matching ignores
            // case.
            if (discovery_profile.UseSkipRegex)
            {
                skip_regex = new Regex(discovery_profile.SkipRegex ?? string.Empty, RegexOptions.IgnoreCase);
            }

            var contains_skip_string = new TextContainsSkipString(_logger, discovery_profile.SkipWordsContaining, _placeholderReplacer);

            while (search_count < search_limit)
            {
                // search_count goes from 0 to search_limit - 1. The index therefore stays inside
                // the list in both directions: for example, with start 49 and step -1, count 3
                // gives index 46.
                int index = search_start + (search_count * search_step);
                RecognitionWord search_word = search_words[index];
                if (IsPositionWordValid(search_word, discover_options))
                {
                    bool skip_word = false;
                    // The skip-string check runs first. Only skips caused by the regex are logged.
                    if (contains_skip_string.Evaluate(search_word.Text))
                    {
                        skip_word = true;
                    }
                    else if (skip_regex != null && skip_regex.IsMatch(search_word.Text))
                    {
                        _logger.LogInformation("Skipping word match: {Text}", search_word.Text);
                        skip_word = true;
                    }

                    if (!skip_word)
                    {
                        // Each position result is a single word, and its index in the page word
                        // list becomes FoundAtWord.
                        RecognitionWord[] found_words = { search_word };
                        string search_result_text = search_word.Text;

                        _logger.LogInformation("Found word by position at index {Index}, word text = '{Text:l}'", index, search_result_text);

                        // The filter runs before validation, so validation sees the filtered text
                        // while found_words keeps the original word.
                        search_result_text = output_text_filter.Filter(search_result_text);

                        var search_result = new DiscoverResult(found_words, search_result_text, index);
                        _logger.LogInformation("Validating search result found at word index {Index}, search result text = '{Text:l}'", search_result.FoundAtWord, search_result.Text);
                        if (_validationUtil.ValidateSearchResult(search_result, validation_options))
                        {
                            _logger.LogInformation("Keeping validated search result");
                            yield return search_result;
                        }
                    }
                }
                // The count rises for every examined word, accepted or not, so the limit bounds
                // the words examined and not the number of results.
                search_count++;
            }
        }

        /// <summary>
        /// Rejects blank words, then applies the minimum and maximum lengths only when each is
        /// above zero, then the data-type pattern. A TargetDataTypes value without a case in the
        /// switch adds no pattern check.
        /// </summary>
        private static bool IsPositionWordValid(RecognitionWord ocr_word, DiscoverOptions discover_options)
        {
            bool result = !string.IsNullOrWhiteSpace(ocr_word.Text);
            if (result && discover_options.TargetMinimumLength > 0)
            {
                result = ocr_word.Text.Length >= discover_options.TargetMinimumLength;
            }

            if (result && discover_options.TargetMaximumLength > 0)
            {
                result = ocr_word.Text.Length <= discover_options.TargetMaximumLength;
            }

            if (result)
            {
                switch (discover_options.TargetDataType)
                {
                    case TargetDataTypes.Alpha:
                        result = Regex.IsMatch(ocr_word.Text, VALIDATE_ALPHA_REGEX, RegexOptions.IgnoreCase);
                        break;
                    case TargetDataTypes.Numeric:
                        result = Regex.IsMatch(ocr_word.Text, VALIDATE_NUMERIC_REGEX, RegexOptions.IgnoreCase);
                        break;
                    case TargetDataTypes.Alphanumeric:
                        result = Regex.IsMatch(ocr_word.Text, VALIDATE_ALPHANUMERIC_REGEX, RegexOptions.IgnoreCase);
                        break;
                    case TargetDataTypes.InvoiceNumber:
                        result = Regex.IsMatch(ocr_word.Text, VALIDATE_INVOICE_NO_REGEX, RegexOptions.IgnoreCase);
                        break;
                    case TargetDataTypes.Date:
                        result = Regex.IsMatch(ocr_word.Text, VALIDATE_DATE_REGEX, RegexOptions.IgnoreCase);
                        break;
                    case TargetDataTypes.Currency:
                        result = Regex.IsMatch(ocr_word.Text, VALIDATE_CURRENCY_REGEX, RegexOptions.IgnoreCase);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// WordPositionYOption Top maps to a downward scan. Every other option value maps to an
        /// upward scan from the last word.
        /// </summary>
        private static DiscoverOptions GetDiscoverOptionsFromFieldSettings(DiscoveryProfileConfiguration discovery_profile)
        {
            DiscoverOptions options = new DiscoverOptions();
            options.SearchDirection = discovery_profile.WordPositionYOption == WordPositionYOptions.Top ? SearchDirections.Down : SearchDirections.Up;
            options.SearchWordLimit = discovery_profile.WordPositionSearchNumberLimit;
            options.TargetDataType = discovery_profile.WordPositionDataTypeOption;
            options.TargetMaximumLength = discovery_profile.WordPositionMaxLength;
            options.TargetMinimumLength = discovery_profile.WordPositionMinLength;
            return options;
        }

        /// <summary>
        /// Per-call settings derived from the profile. Zero in either length or in SearchWordLimit
        /// means that bound is not applied.
        /// </summary>
        private struct DiscoverOptions
        {
            public SearchDirections SearchDirection { get; set; }
            public int SearchWordLimit { get; set; }
            public int TargetMinimumLength { get; set; }
            public int TargetMaximumLength { get; set; }
            public TargetDataTypes TargetDataType { get; set; }
        }
    }
}
