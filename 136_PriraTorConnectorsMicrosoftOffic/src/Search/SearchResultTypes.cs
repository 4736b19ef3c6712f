using System.ComponentModel;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;

/// <summary>
/// Sets how many search matches are kept, and whether more than one counts as an error.
/// </summary>
internal enum SearchResultTypes
{
    [Description("First Item")]
    FirstItem, // If there are multiple items matching the filter use the first one returned (e.g. latest email received)
    [Description("Single Item")]
    SingleItem, // If there are multiple items matching the filter then display an error (there must only be a single result match)
    [Description("All Items")]
    AllItems   // All data retrieved matching the search criteria in the same manner it is retrieved from the API
}
