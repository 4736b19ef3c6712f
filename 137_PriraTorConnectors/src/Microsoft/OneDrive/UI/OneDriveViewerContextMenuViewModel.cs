/*
 * Context-menu entry for the OneDrive browse viewer, pairing a display name with the command it
 * runs.
 */
using System.Windows.Input;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI;

public class OneDriveViewerContextMenuViewModel : IViewerContextMenuViewModel
{
    public string Name { get; set; }

    public ICommand ItemCommand { get; set; }
}
