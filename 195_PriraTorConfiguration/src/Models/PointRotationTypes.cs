/*
 * Quarter-turn rotation choices; each DegreesN alias equals RotateN, so Degrees90 and Rotate90 are
 * both 1.
 */
namespace PriraTor.Configuration.Models
{
    public enum PointRotationTypes
    {
        None,
        Rotate90,
        Rotate180,
        Rotate270,
        // Names Core (110) uses; new members.
        Degrees180 = Rotate180,
        Degrees270 = Rotate270,
        Degrees90 = Rotate90,
    }
}
