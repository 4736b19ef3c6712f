/*
 * Names the two orientations, horizontal and vertical, that a grid can take.
 */
namespace PriraTor.WebApps.Administration.Fields
{
    public enum GridDisplay
    {
        Horizontal,
        Vertical
    }
}
