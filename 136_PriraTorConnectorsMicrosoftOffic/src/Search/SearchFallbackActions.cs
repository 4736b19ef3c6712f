using System.ComponentModel;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;

/// <summary>
/// Sets what to do when the primary search finds nothing or the bind fails.
/// </summary>
internal enum SearchFallbackActions
{
    [Description("Ignore")]
    Ignore, // Do nothing; leave data as it was originally indexed; do not use the fallback search if the primary search finds no results or the bind fails
    [Description("Use Fallback Search")]
    UseFallbackSearch, // If the primary search finds no results, perform the search in the fallback field
    [Description("Show Available Items")]
    ShowAvailableItems, // Display all available results to the user for them to manually select which one to use
    [Description("Show Search Form")]
    ShowSearchForm // Display the search form so the user can manually enter search criteria for the required item
}
