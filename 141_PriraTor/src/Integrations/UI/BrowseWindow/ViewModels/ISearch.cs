namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

/// <summary>
///     Holds all search info so that search can be ported between systems.
/// </summary>
public interface ISearch
{
    /// <summary>
    /// Cached search options for the items retrieved from the callbacks.
    /// </summary>
    Dictionary<IBrowseObjectDefinition, ISearchContext> SearchContexts { get; }

    /// <summary>
    /// The last known description.  This is populated if a search has/is already occurring.
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// The focused object definition scope if one has already been selected by the user.
    /// </summary>
    IBrowseObjectDefinitions? Scope { get; set; }

    /// <summary>
    /// The search term input.
    /// </summary>
    string SearchTerm { get; set; }
}
