namespace PriraTor.Core.Imaging.Annotations;

public enum JustificationTypes
{
    /// <summary>
    /// HorizontalJustification is zero, the default.
    /// </summary>
    HorizontalJustification,
    VerticalJustification
}
