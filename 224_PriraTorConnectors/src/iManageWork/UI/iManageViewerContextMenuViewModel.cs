/*
 * Data holder for one viewer context menu entry: a display name and the command it runs.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Windows.Input;

namespace PriraTor.Connectors.iManageWork.UI
{
    public class iManageViewerContextMenuViewModel : IViewerContextMenuViewModel
    {
        public string Name { get; set; }
        public ICommand ItemCommand { get; set; }
    }
}
