/*
 * Pairs a menu label with the command it runs in the browse window.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Windows.Input;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.UI
{
    public class OutlookViewerContextMenuViewModel : IViewerContextMenuViewModel
    {
        public string Name { get; set; }
        public ICommand ItemCommand { get; set; }
    }
}
