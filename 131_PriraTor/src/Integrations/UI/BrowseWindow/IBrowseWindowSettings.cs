/*
 * Holds a browse window's display type, saved window position and sort order, all settable.
 */
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow
{
    public interface IBrowseWindowSettings
    {
        DisplayTypes DisplayType { get; set; }
        WindowPosition FormPosition { get; set; }
        SortTypes SortType { get; set; }
    }
}
