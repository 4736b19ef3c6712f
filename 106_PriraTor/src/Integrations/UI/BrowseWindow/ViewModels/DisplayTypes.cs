/*
 * Browse window item layouts: tiles, which is the default, or a list.
 */
namespace PriraTor.Integrations.UI.BrowseWindow.ViewModels
{
    public enum DisplayTypes
    {
        Tiles,
        List
    }
}
