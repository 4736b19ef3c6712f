/*
 * Classifies a viewer item's container kind; None is the zero default.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public enum ContainerTypes
{
    None = 0,
    Root = 1,
    Folder = 2,
    SearchResults = 3,
}
