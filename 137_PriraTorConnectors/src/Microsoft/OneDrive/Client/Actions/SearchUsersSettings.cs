/*
 * Groups the options for a user search: the query expression, a result cap, display and hidden
 * value formats, list display, and the enums that choose how many matches to return, what to do
 * when none match, and how to treat an existing value.
 */
using PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client.Actions;

#region Settings

internal record SearchUsersSettings
{
    public string SearchExpression { get; init; }
    
    public int MaxResults { get; init; }
    
    public string DisplayValueFormat { get; init; }
    
    public string HiddenValueFormat { get; init; }
    
    public bool DisplayAsList { get; init; }

    public SearchResultTypes PrimarySearchResultType { get; init; }

    public SearchFallbackActions SearchFallbackAction { get; init; }

    public ExistingValueActions ExistingValueAction { get; init; }

    public SearchFormOptions SearchFormOptions { get; init; }
}

#endregion Settings
