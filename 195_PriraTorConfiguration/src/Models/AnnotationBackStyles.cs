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

        // Names the desktop client (210) uses: an alias where the name is the same state, else a state of its own.
        Clear = Transparent,
        Solid = 5,
    }
}
