namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// How the viewer draws a breadcrumb (viewer.xaml): an item, the root (a home icon) or a separator caret.
/// </summary>
public enum BreadCrumbType
{
    Item,
    Root,
    Caret
}
