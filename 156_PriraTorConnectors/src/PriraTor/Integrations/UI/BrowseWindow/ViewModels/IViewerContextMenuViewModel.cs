/*
 * A context menu entry: a display name bound to a WPF ICommand.
 */
using System.Windows.Input;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public interface IViewerContextMenuViewModel
{
    string Name { get; set; }
    ICommand ItemCommand { get; set; }
}
