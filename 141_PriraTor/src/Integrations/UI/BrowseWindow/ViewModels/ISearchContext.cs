namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

/// <summary>
///     Holds the search context information to pass in the search scope callback.
/// </summary>
public interface ISearchContext
{
    /// <summary>
    ///     Gets or sets the object that was already selected.
    /// </summary>
    IBrowseObjectDefinition Context { get; set; }

    /// <summary>
    ///     Gets or sets the object id.
    /// </summary>
    string ContextId { get; set; }

    /// <summary>
    ///     Gets or sets the object description.
    /// </summary>
    string Description { get; set; }

    /// <summary>
    ///     Gets or sets the search term (the user input, if any).
    /// </summary>
    string SearchTerm { get; set; }
}
