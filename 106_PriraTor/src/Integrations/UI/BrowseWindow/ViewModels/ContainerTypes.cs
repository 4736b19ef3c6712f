/*
 * Kind of container a viewer item represents, defaulting to None.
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
}
