/*
 * Browse window layouts; Tiles is zero, so it is the default.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels;

public enum DisplayTypes
{
    Tiles = 0,
    List = 1,
}
