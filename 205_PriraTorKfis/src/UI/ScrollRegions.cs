/*
 * Scroll targets: the four corners, a custom area, or None (0).
 */
namespace PriraTor.Kfis.UI
{
    public enum ScrollRegions
    {
        None,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,
        CustomArea,
    }
}
