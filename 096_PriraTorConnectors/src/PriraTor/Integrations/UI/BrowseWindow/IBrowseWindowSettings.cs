/*
 * Read-write browse window view settings: form position, tile or list layout, and sort order.
 */
using PriraTor.Connectors.Sdk.UI;
using PriraTor.Integrations.UI.BrowseWindow.ViewModels;

namespace PriraTor.Integrations.UI.BrowseWindow;

public interface IBrowseWindowSettings
{
    WindowPosition FormPosition { get; set; }

    DisplayTypes DisplayType { get; set; }

    SortTypes SortType { get; set; }
}
