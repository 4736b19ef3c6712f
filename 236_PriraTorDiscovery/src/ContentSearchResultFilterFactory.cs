/*
 * Builds the result filter for a field's content search by combining a validity filter with an
 * optional word-instance selector. The validity filter is listed first and gets validation options
 * drawn from the field settings, the discovery profile and the placeholder replacer. A selector is
 * added only when a positive word instance is supplied, and the profile decides which kind. Every
 * filter is wrapped in one composite, so callers always receive a single ISearchResultFilter.
 */
using PriraTor.Configuration.Models;
using PriraTor.Discovery.SearchResultFilters;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Discovery
{
    internal sealed class ContentSearchResultFilterFactory
    {
        readonly KfiFieldConfiguration _field;
        readonly DiscoveryProfileConfiguration _discoveryProfile;
        readonly PlaceholderReplacer _placeholderReplacer;
        readonly DiscoveryValidationUtil _validationUtil;
        readonly ProfileMatchCount _profileMatchCount;
        readonly int _wordInstance;
        readonly ILogger _logger;

        public ContentSearchResultFilterFactory(KfiFieldConfiguration field, DiscoveryProfileConfiguration discovery_profile, PlaceholderReplacer placeholder_replacer,
            DiscoveryValidationUtil validation_util, ProfileMatchCount profile_match_count, int word_instance, ILogger logger)
        {
            _field = field;
            _discoveryProfile = discovery_profile;
            _placeholderReplacer = placeholder_replacer;
            _validationUtil = validation_util;
            _profileMatchCount = profile_match_count;
            _wordInstance = word_instance;
            _logger = logger;
        }

        public ISearchResultFilter Create()
        {
            var validation_options = _validationUtil.GetValidationOptionsFromFieldSettings(_field, _discoveryProfile, _placeholderReplacer);
            var filters = new List<ISearchResultFilter> { new ValidResultsFilter(_validationUtil, validation_options, _logger) };

            // A word instance of zero or less adds no selector, so the composite holds only the
            // validity filter.
            if (_wordInstance > 0)
            {
                // The spanning-pages selector also takes the shared profile match count; the plain
                // selector gets only the instance number.
                if (_discoveryProfile.WordInstanceSearchSpansPages)
                {
                    filters.Add(new ResultInstanceSpanningPagesSelector(_profileMatchCount, _wordInstance, _logger));
                }
                else
                {
                    filters.Add(new ResultInstanceSelector(_wordInstance, _logger));
                }
            }

            return new ComopositeResultFilter(filters);
        }
    }
}
