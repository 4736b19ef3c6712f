namespace PriraTor.Recognition.SmartZone;

public record SmartZoneLicense
{
    public required string SolutionName { get; init; }
    /// <summary>
    /// The four parts are kept together as one value, so records compare equal only when every part
    /// matches.
    /// </summary>
    public required SmartZoneSolutionKey SolutionKey { get; init; }
    public required string OemLicenseKey { get; init; }
}

public record SmartZoneSolutionKey(long Pw1, long Pw2, long Pw3, long Pw4);
