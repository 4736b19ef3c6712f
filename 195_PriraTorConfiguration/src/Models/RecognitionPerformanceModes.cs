namespace PriraTor.Configuration.Models
{
    /// <summary>
    /// PreferQuality is 0 and therefore the default when unset.
    /// </summary>
    public enum RecognitionPerformanceModes
    {
        PreferQuality,
        PreferSpeed
    };
}
