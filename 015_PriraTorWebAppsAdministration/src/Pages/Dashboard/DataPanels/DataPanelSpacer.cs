/*
 * A dashboard panel that adds nothing to the base panel's settings.
 */
namespace PriraTor.WebApps.Administration.Pages.Dashboard.DataPanels
{
    public class DataPanelSpacer : DataPanel
    {
    }
}
