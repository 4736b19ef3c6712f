/*
 * Plain data holder for one browse-window context-menu entry: the label shown and the command it
 * runs.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Windows.Input;

namespace PriraTor.Connectors.FentaRen.AltusEcm.UI
{
    public class AltusEcmViewerContextMenuViewModel : IViewerContextMenuViewModel
    {
        public string Name { get; set; }
        public ICommand ItemCommand { get; set; }
    }
}
