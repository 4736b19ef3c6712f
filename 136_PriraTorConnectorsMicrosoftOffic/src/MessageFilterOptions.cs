/*
 * Carries the options for picking messages: a download count limit, a search result filter, a
 * filter expression and newest-first ordering.
 */
using PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary
{
    public record MessageFilterOptions
    {
        public int DownloadCountLimit { get; init; }
        public EmailSearchFilter SearchResultFilter { get; init; }
        public SearchExpression FilterExpression { get; init; }
        public bool DownloadNewestEmailsFirst { get; init; }
    }
}
