// PriraTor.Drawing: the project's own drawing library, not among the shipped parts; this project holds
// only the types and members that the parts call, written from their callers.
namespace PriraTor.Drawing
{
    /// <summary>
    /// Horizontal placement of an area within a view, e.g. where an image scrolls to.
    /// </summary>
    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
    }
}
