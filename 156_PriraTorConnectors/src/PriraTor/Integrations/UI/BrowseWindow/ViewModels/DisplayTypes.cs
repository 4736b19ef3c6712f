namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

/// <summary>
/// Indicates the display type to use when presenting repository content
/// </summary>
public enum DisplayTypes
{
    /// <summary>
    /// Sets whether repository content is shown as tiles or as a list.
    /// </summary>
    Tiles,
    List
}
