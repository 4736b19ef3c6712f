/*
 * Holds the SmartZone licensing values: a solution name, a four-part numeric solution key and an
 * OEM license key string.
 */
namespace PriraTor.Recognition.SmartZone;

public record SmartZoneLicense
{
    public string SolutionName { get; set; } = string.Empty;
    public SmartZoneSolutionKey SolutionKey { get; set; } = new(0L, 0L, 0L, 0L);
    public string OemLicenseKey { get; set; } = string.Empty;
}

public record SmartZoneSolutionKey(long Pw1, long Pw2, long Pw3, long Pw4);
