/*
 * Chooses the search-result filter for a discovery profile on one page. A profile with a near
 * field that was located on this page gets a ClosestNearFieldFilter built around that field's
 * recognised area. In every other case, the profile gets a NullSearchResultFilter.
 */
using PriraTor.Configuration.Models;
using PriraTor.Discovery.SearchResultFilters;
using PriraTor.Kfis.Contexts;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Recognition.Discovery
{
    internal class NearFieldFilterFactory
    {
        private readonly IKfiContext _kfiContext;
        private readonly ILogger _logger;
        /// <summary>
        /// The page being searched. A near field's location is used only when that field was found
        /// on this same page.
        /// </summary>
        private readonly int _pageNumber;

        public NearFieldFilterFactory(IKfiContext kfi_context, int page_number, ILogger logger)
        {
            _kfiContext = kfi_context;
            _pageNumber = page_number;
            _logger = logger;
        }

        /// <summary>
        /// FoundNearField is a zero-based field index, and -1 means the profile has no near field.
        /// A near field with no recognised area, or one found on another page, falls back to the
        /// null filter, with a log entry explaining why. Field numbers in the logs are shown
        /// one-based.
        /// </summary>
        public ISearchResultFilter Create(DiscoveryProfileConfiguration profile)
        {
            if (profile.FoundNearField > -1)
            {
                var near_field_state = _kfiContext.Fields?[profile.FoundNearField]?.State;
                if (near_field_state?.RecognitionSearchResultArea is not null)
                {
                    if (near_field_state.ZonePageNumber == _pageNumber)
                    {
                        _logger.LogInformation("Using the location of near field {field_number}. {field_name}", profile.FoundNearField + 1, _kfiContext.KfiConfiguration.Fields[profile.FoundNearField].Name);
                        var search_result_area = near_field_state.RecognitionSearchResultArea.Value;
                        return new ClosestNearFieldFilter(search_result_area, _logger);
                    }
                    else
                    {
                        _logger.LogInformation("Filter disabled on page {current_page} as near field {field_number}. {field_name} was found on page {field_page}", _pageNumber, profile.FoundNearField + 1, _kfiContext.KfiConfiguration.Fields[profile.FoundNearField].Name, near_field_state.ZonePageNumber);
                    }
                }
                else
                {
                    _logger.LogWarning("No location available for near field {field_number}. {field_name}", profile.FoundNearField + 1, _kfiContext.KfiConfiguration.Fields[profile.FoundNearField].Name);
                }
            }
            return new NullSearchResultFilter();
        }
    }
}
