using System.ComponentModel;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Search;

/// <summary>
/// Sets what happens to a value already indexed on the document when the search returns a result.
/// </summary>
internal enum ExistingValueActions
{
    [Description("Keep Existing")]
    KeepExisting, // Keep the data being index on the current document in the document set
    [Description("Replace Existing")]
    ReplaceExisting, // Replace the data being indexed on the current document with the search result returned
    [Description("Show Available Items")]
    ShowAvailableItems, // Display all available results to the user for them to manually select which one to use
    [Description("Show Search Form")]
    ShowSearchForm  // Display the search form so the user can manually enter search criteria for the required item
}
