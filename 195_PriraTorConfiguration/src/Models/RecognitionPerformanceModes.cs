/*
 * Speed-versus-quality choice; Fastest and Normal take 4 and 5, so no member equals 2 or 3.
 */
namespace PriraTor.Configuration.Models
{
    public enum RecognitionPerformanceModes
    {
        PreferQuality,
        PreferSpeed,
        // Names Core (110) uses; new members.
        Accurate = PreferQuality,
        Fast = PreferSpeed,
        Fastest = 4,
        Normal = 5,
    };
}
