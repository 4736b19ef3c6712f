namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// Values are explicit, so inserting a member does not renumber the existing ones.
    /// </summary>
    public enum AnnotationBackStyles
    {
        Opaque = 0,
        Transparent = 1,
        Translucent = 2,
        // Names Core (110) uses; new members.
        OpaqueWithAlpha = 3,
        OpaqueWithCurrentColor = 4,
    }
}
