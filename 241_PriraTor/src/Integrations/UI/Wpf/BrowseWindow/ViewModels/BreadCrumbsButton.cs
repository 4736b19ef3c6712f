/*
 * Wraps one viewer item as a breadcrumb: Name starts as the item's name, ButtonType follows its
 * container type, and callers set BrowsePathSetCommand.
 */
using System.Windows.Input;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Integrations.UI.Wpf.BrowseWindow.ViewModels;

/// <summary>
/// A breadcrumb for a viewer item, named after it; its command navigates back to the item.
/// </summary>
public class BreadCrumbsButton : ObservableObject, IBreadCrumbsButton
{
    private bool _active;
    private string _name;

    public BreadCrumbsButton(IViewerItem item)
    {
        WrappedViewerItem = item;
        // Copied once here, so a later change to the item's name does not reach the breadcrumb.
        _name = item.Name;
    }

    public IViewerItem WrappedViewerItem { get; }

    /// <summary>
    /// A root container draws as Root and any other as Item; this class never yields Caret.
    /// </summary>
    public BreadCrumbType ButtonType => WrappedViewerItem.ContainerType == ContainerTypes.Root ? BreadCrumbType.Root : BreadCrumbType.Item;

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public bool Active
    {
        get => _active;
        set => SetValueProperty(ref _active, value);
    }

    public ICommand BrowsePathSetCommand { get; set; }
}
