/*
 * Runs one discovery profile against the OCR lines of a page to find text for a field.
 * FindRequestedOCRWord first rewrites the lines in place with the profile's input regex pairs. For
 * profiles whose condition reads OCR text, it then evaluates that condition on the rewritten text.
 * It builds an output text filter and a match strategy from the field and profile, runs the
 * strategy, and passes its results through a result filter chosen by the profile. The regex,
 * validation, date conversion and data source lookup helpers are built once in the constructor and
 * reused by every call.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Data;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Discovery.SearchResultFilters;
using PriraTor.Discovery.Abstractions;
using PriraTor.Kfis.Contexts;
using PriraTor.Placeholders;
using PriraTor.Recognition.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Collections.Extensions;
using PriraTor.Discovery;
using RegexUtil = PriraTor.Discovery.RegexUtil;
using PriraTor.Recognition;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Discovery
{
    internal class DiscoveryRecognition
    {
        #region Constructors

        /// <summary>
        /// Only the placeholder replacer, near-field filter factory and logger are kept as given;
        /// the data source lookup factory and event notifier go only into the search terms lookup.
        /// The same RegexUtil and date converter instances are handed on to the validation helper.
        /// </summary>
        internal DiscoveryRecognition(IDataSourceLookupHandlerFactory data_source_lookup_handler_factory,
            PlaceholderReplacer placeholder_replacer,
            NearFieldFilterFactory near_field_filter_factory,
            IEventNotifier event_notifier,
            ILogger logger)
        {
            _placeholderReplacer = placeholder_replacer;
            _nearFieldFilterFactory = near_field_filter_factory;
            _logger = logger;

            _dateConverter = new DateConverterAdaptor(logger);
            _searchTermsDataSourceLookup =
                new SearchTermsDataSourceLookup(data_source_lookup_handler_factory, placeholder_replacer, event_notifier, logger);
            _regexUtil = new RegexUtil(logger);
            _validationUtil = new DiscoveryValidationUtil(logger, _regexUtil, new ChecksumUtil(logger), _dateConverter);
            _ocrTextRegexReplacer = new OcrTextRegexReplacer(logger);
        }
        #endregion
        #region Public API

        /// <summary>
        /// Attempt to find and extract out text from the specified Ocr Text block using the profile rules supplied
        /// </summary>
        /// <param name="discover_context">Shared values to be shared between searches</param>
        /// <param name="kfi_context">Kfi context object used by the recognition</param>
        /// <param name="field">The field text search to find the Kfi content</param>
        /// <param name="discovery_profile">The profile defining rules to apply against the page_content</param>
        /// <param name="profile_index">The position of this profile in the list of profiles.</param>
        /// <param name="page_content">The Ocr Text of a document page</param>
        /// <returns></returns>
        public DiscoverSearchResult
            FindRequestedOCRWord(DiscoverContext discover_context,
                IKfiContext kfi_context,
                KfiFieldConfiguration field,
                DiscoveryProfileConfiguration discovery_profile,
                int profile_index,
                OcrLineList page_content)
        {
            // One result object collects every match, and Success is set to true only inside the
            // loop below.
            var result = new DiscoverSearchResult();

            try
            {
                if (page_content.Count == 0)
                {
                    _logger.LogWarning("Not performing discovery search, no OCR results found");
                    // An empty page returns null, not a failed result, so callers see two
                    // different outcomes for "nothing found".
                    return null;
                }

                // profile_index is zero based, so adding one makes the log read "#1" for the first
                // profile.
                _logger.LogInformation($"Performing search using Discovery Profile #{profile_index + 1} ({discovery_profile.Name})");

                // Must come before the condition check, because the condition reads page_content,
                // which this step changes in place.
                PreProcessOcr(discovery_profile, page_content);
                if (ShouldDeferEvaluationUntilAfterPreProcessing(discovery_profile))
                {
                    // The page text is supplied through a delegate, with lines joined by newlines.
                    // If the condition fails, the profile is skipped without running any strategy.
                    var discovery_profile_condition =
                        new DiscoveryProfileCondition(discovery_profile, () => page_content.GetText("\n", true), _logger);

                    if (!discovery_profile_condition.Evaluate())
                    {
                        return DiscoverSearchResult.Fail();
                    }
                }

                // The per-profile match count is looked up by profile name in the shared context
                // and passed to the strategy.
                var profile_count =
                    discover_context.ProfileMatchCounts[discovery_profile.Name];
                // Design mode and runtime take their target instance number from separate profile
                // settings.
                var target_index = discover_context.DesignMode
                    ? discovery_profile.TargetWordInstanceNumberDesign
                    : discovery_profile.TargetWordInstanceNumberRuntime;
                var output_text_filter = GetOutputTextFilter(discovery_profile);
                // Any of these means more than the first filtered result is wanted: find-all mode,
                // a multiple return mode, an active result filter, or a near-field value above -1.
                // When none holds, the loop below stops after the first result.
                var needs_filtering = discover_context.FindAllMatches ||
                                         field.DiscoveryMatchReturnMode is DiscoveryMatchReturnMode.MultipleDelimited
                                             or DiscoveryMatchReturnMode.MultipleWithIds ||
                                         discovery_profile.ValidResultsFilter != DiscoveryResultFilters.Disabled ||
                                         discovery_profile.FoundNearField > -1;

                // Both factories are built per call because they depend on this field, profile,
                // KFI context and target index.
                var invoice_total_factory = new InvoiceTotalValueFromOtherFieldsFactory(_logger, kfi_context, field, _regexUtil);
                var strategy_factory = new MatchStrategyFactory(field, discovery_profile,
                    _placeholderReplacer, _validationUtil, _regexUtil, invoice_total_factory, _searchTermsDataSourceLookup, target_index, _logger);

                var strategy = strategy_factory.Create();

                try
                {
                    _logger.LogInformation("Started {StrategyName}", strategy.Name);
                    var search_results =
                        strategy.Detect(field, discovery_profile, output_text_filter, page_content, profile_count);

                    // Every result the filter yields is added to Matches until the loop breaks.
                    var filter = CreateSearchResultFilter(discovery_profile);
                    foreach (var search_result in filter.Apply(search_results))
                    {
                        result.Success = true;
                        // ??= keeps the first match as primary, so later matches only go to
                        // Matches.
                        result.PrimaryMatch ??= search_result;
                        result.Matches.Add(search_result);
                        if (!needs_filtering)
                        {
                            break;
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Errors from the strategy or filter are logged with the strategy's name and
                    // turned into a failed result. The finally block still logs Finished.
                    _logger.LogError("{StrategyName} failed. Ex={ex}", strategy.Name, ex);
                    return DiscoverSearchResult.Fail();
                }
                finally
                {
                    _logger.LogInformation("Finished {StrategyName}", strategy.Name);
                }


                return result;
            }
            catch (Exception ex)
            {
                // Catches errors outside the strategy run, such as those from preprocessing, the
                // condition or building the factories, and returns a failed result instead of
                // throwing.
                _logger.LogError("{ex}", ex);
                return DiscoverSearchResult.Fail();
            }
        }

        /// <summary>
        /// Builds a filter for found text from up to three profile settings, added in the order
        /// replace, append, prepend. When none is set, the shared no-op instance is returned rather
        /// than an empty collection.
        /// </summary>
        private IOutputTextFilter GetOutputTextFilter(DiscoveryProfileConfiguration discovery_profile)
        {
            var output_text_filters = new List<IOutputTextFilter>();

            // First want to apply the replace regex (if any) as we may want to remove text prior
            // to appending and / or splitting.

            if (discovery_profile.UseOutputReplaceRegex)
            {
                // A null regex list becomes an empty list, and null entries become empty strings,
                // so the filter is never given nulls.
                var replaces = discovery_profile.OutputReplaceRegex?.ReplaceNullsWithEmpty().ToList() ?? new List<string>();
                output_text_filters.Add(new ReplaceRegexFilter(_regexUtil, replaces));
            }

            if (!string.IsNullOrEmpty(discovery_profile.AppendToOutput))
            {
                output_text_filters.Add(new AppendTextFilter(discovery_profile.AppendToOutput, _placeholderReplacer));
            }

            if (!string.IsNullOrEmpty(discovery_profile.PrependToOutput))
            {
                output_text_filters.Add(new PrependTextFilter(discovery_profile.PrependToOutput, _placeholderReplacer));
            }

            if (output_text_filters.Any())
            {
                return new OutputTextFilterCollection(output_text_filters.ToArray());
            }

            return NullOutputTextFilter.Instance;
        }

        /// <summary>
        /// Rewrites the OCR lines in place, reading InputReplaceRegex as a flat list of pattern and
        /// replacement pairs. Word counts are logged before and after at trace level.
        /// </summary>
        private void PreProcessOcr(DiscoveryProfileConfiguration profile, OcrLineList lines)
        {
            _logger.LogTrace($"{nameof(PreProcessOcr)}: Initial Word Count = {lines.WordCount}");
            if (profile.UseInputReplaceRegex)
            {
                try
                {
                    var pairs = profile.InputReplaceRegex ?? new List<string>();

                    // Fewer than two entries cannot form a pair, so nothing is replaced.
                    if (pairs.Count >= 2)
                    {
                        _logger.LogInformation("Cleansing OCR words using input replace regex pairs");
                        // For example, five entries give the pairs (0,1) and (2,3); entry 4 has no
                        // replacement and is ignored.
                        for (int i = 0;
                            i + 1 < pairs.Count();
                            i += 2) // Consume two at a time (from initial list), if we cant grab minimal pair bail out
                        {
                            var pattern = pairs[i];
                            var replacement = pairs[i + 1];

                            // An empty pattern skips its pair. A null replacement becomes an empty
                            // string, so matches are deleted.
                            if (!string.IsNullOrEmpty(pattern))
                            {
                                _ocrTextRegexReplacer.ReplaceText(lines,
                                    pattern,
                                    replacement ?? string.Empty);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged and swallowed, so the search goes on with the lines as
                    // they stand. Pairs applied before the failure are not undone here.
                    _logger.LogError("{ex}", ex);
                }
            }

            _logger.LogTrace($"{nameof(PreProcessOcr)} Final Word Count = {lines.WordCount}");
        }

        /// <summary>
        /// True only when the profile has an action type and its condition's left operand is OCR
        /// text. Such conditions must wait until input replacement has run.
        /// </summary>
        public bool ShouldDeferEvaluationUntilAfterPreProcessing(DiscoveryProfileConfiguration profile)
        {
            return profile.ActionType != DiscoveryActionTypes.None && profile.UseOcrTextForLeftOperand;
        }

        /// <summary>
        /// Maps the profile's result filter setting to a filter. Disabled, and any value not
        /// listed, falls through to the near-field factory, which decides the filter for the
        /// profile.
        /// </summary>
        private ISearchResultFilter CreateSearchResultFilter(DiscoveryProfileConfiguration profile)
        {
            return profile.ValidResultsFilter switch
            {
                DiscoveryResultFilters.OldestDateOnly => new OldestDateOnlyFilter(_logger, _dateConverter),
                DiscoveryResultFilters.NewestDateOnly => new NewestDateOnlyFilter(_logger, _dateConverter),
                DiscoveryResultFilters.SmallestCurrencyOnly => new SmallestCurrencyOnlyFilter(_logger),
                DiscoveryResultFilters.LargestCurrencyOnly => new LargestCurrencyOnlyFilter(_logger),
                _ => _nearFieldFilterFactory.Create(profile)
            };
        }

        #endregion

        #region Private Fields

        private readonly ILogger _logger;
        private readonly IDateConverter _dateConverter;
        private readonly RegexUtil _regexUtil;
        private readonly DiscoveryValidationUtil _validationUtil;
        private readonly PlaceholderReplacer _placeholderReplacer;
        private readonly SearchTermsDataSourceLookup _searchTermsDataSourceLookup;
        private readonly OcrTextRegexReplacer _ocrTextRegexReplacer;
        private readonly NearFieldFilterFactory _nearFieldFilterFactory;


        #endregion
    }
}
