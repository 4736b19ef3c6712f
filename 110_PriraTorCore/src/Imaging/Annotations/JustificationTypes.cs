namespace PriraTor.Core.Imaging.Annotations;

public enum JustificationTypes
{
    /// <summary>
    /// HorizontalJustification is zero, the default.
    /// </summary>
    HorizontalJustification,
    VerticalJustification,

    // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
    Horizontal = HorizontalJustification,
    Vertical = VerticalJustification,
}
