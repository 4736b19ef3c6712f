/*
 * Context menu entry: a display name bound to the command it runs.
 */
using System.Windows.Input;

namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public interface IViewerContextMenuViewModel
    {
        string Name { get; set; }
        ICommand ItemCommand { get; set; }
    }
}
