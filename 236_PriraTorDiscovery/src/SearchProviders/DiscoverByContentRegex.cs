/*
 * Finds candidate values for a field by running a configured regex over OCR text lines, then
 * narrows them through a filter built for the field and profile. Detect first checks that regex
 * search is enabled and has a pattern, derives skip rules and search direction from the profile,
 * and collects regex matches. It then passes those matches to the filter the factory creates,
 * together with the word instance and the match counter.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System;
using PriraTor.Placeholders;
using PriraTor.Discovery.OutputTextFilters;
using PriraTor.Configuration.Models;
using PriraTor.Recognition.Text;

namespace PriraTor.Discovery.SearchProviders
{
    using Microsoft.Extensions.Logging;
    using RegexFind;
    using PriraTor.Recognition.Discovery;

    public class DiscoverByContentRegex : IMatchStrategy
    {
        private readonly ILogger _logger;
        private readonly PlaceholderReplacer _placeholderReplacer;
        private readonly DiscoveryValidationUtil _validationUtil;
        private readonly int _wordInstance;

        public DiscoverByContentRegex(ILogger logger, PlaceholderReplacer placeholder_replacer, DiscoveryValidationUtil validation_util, int word_instance)
        {
            _logger = logger;
            _placeholderReplacer = placeholder_replacer;
            _validationUtil = validation_util;
            _wordInstance = word_instance;
        }

        public string Name => nameof(DiscoverByContentRegex);

        public IEnumerable<DiscoverResult> Detect(KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile,
            IOutputTextFilter output_text_filter,
            OcrLineList search_text_lines, ProfileMatchCount profile_match_count)
        {
            // Both the switch and a non-blank pattern are needed; otherwise an empty array comes
            // back and no search or filtering runs.
            if (!discovery_profile.TargetWordUseFindRegex || string.IsNullOrWhiteSpace(discovery_profile.TargetWordFindRegex)) return Array.Empty<DiscoverResult>();

            // A disabled skip regex and a null one both become an empty string, so the search
            // always receives a non-null pattern.
            var skip_regex = discovery_profile.UseSkipRegex ? discovery_profile.SkipRegex ?? string.Empty : string.Empty;
            // Bottom-up search changes the order in which matches are produced, which matters to
            // filters that pick by position.
            var search_direction = discovery_profile.LocateWordsFromBottom ? SearchDirections.BottomUp : SearchDirections.TopDown;
            var skip_string_filter = new TextContainsSkipString(_logger, discovery_profile.SkipWordsContaining, _placeholderReplacer);
            var regex_search = new OcrRegexSearch(_logger);
            var results = regex_search.FindMatches(search_text_lines, discovery_profile.TargetWordFindRegex, search_direction, skip_regex, output_text_filter, skip_string_filter);

            // The match counter object is handed on to the factory, so filters built from it can
            // update a count that outlives this call.
            var result_filter_factory = new ContentSearchResultFilterFactory(field, discovery_profile, _placeholderReplacer, _validationUtil, profile_match_count, _wordInstance, _logger);
            var result_filter = result_filter_factory.Create();

            return result_filter.Apply(results);
        }
    }
}
