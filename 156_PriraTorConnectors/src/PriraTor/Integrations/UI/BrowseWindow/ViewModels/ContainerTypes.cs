/*
 * Kinds of container a viewer item can be, including search results.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public enum ContainerTypes
{
    None,
    Root,
    Folder,
    SearchResults
}
