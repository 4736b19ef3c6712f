/*
 * Enums for a browse item's container kind and for tile or list display.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public enum ContainerTypes
    {
        None,
        Root,
        Folder,
        SearchResults
    }

    public enum DisplayTypes
    {
        Tiles,
        List
    }
}
