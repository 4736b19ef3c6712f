/*
 * Edge the thumbnail panel docks to; Bottom, 0, is the default.
 */
namespace PriraTor.Configuration.Models
{
    public enum ThumbnailPanelDock
    {
        Bottom,
        Left,
        Right,
        Top
    }
}
