using System.Windows.Input;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

/// <summary>
/// Holds information for a single viewer context menu item
/// </summary>
public interface IViewerContextMenuViewModel
{
    /// <summary>
    /// Gets or sets the menu item name.
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Gets or sets the item command.
    /// </summary>
    ICommand ItemCommand { get; set; }
}
