/*
 * Holds the display name and command for one entry of a browse viewer context menu.
 */
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;
using System.Windows.Input;

namespace PriraTor.Connectors.Google.Drive.UI;

public class GoogleDriveViewerContextMenuViewModel : IViewerContextMenuViewModel
{
    #region Properties

    public string Name { get; set; }
    
    public ICommand ItemCommand { get; set; }

    #endregion
}
