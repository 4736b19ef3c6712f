namespace PriraTor.Connectors.ObjectiveWebTalkPlus.UI.Wpf.SearchObjects;

/// <summary>
///     Represents a saved search.
/// </summary>
internal sealed class SavedSearch
{
    /// <summary>
    ///     Gets or sets the max results.
    /// </summary>
    public required int MaxResults { get; init; }

    /// <summary>
    ///     Gets or sets the type of the object.
    /// </summary>
    public required string ObjectType { get; init; }

    /// <summary>
    ///     Gets or sets the search criteria 1.
    /// </summary>
    public required SavedSearchCriteriaRow SearchCriteriaRow1 { get; init; }

    /// <summary>
    ///     Gets or sets the search criteria 2.
    /// </summary>
    public required SavedSearchCriteriaRow SearchCriteriaRow2 { get; init; }
}
