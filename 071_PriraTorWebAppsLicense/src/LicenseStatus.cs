/*
 * Snapshot of license checks; Valid requires a signed, unexpired license for the matching host,
 * and ignores Found and Demonstration.
 */
namespace PriraTor.WebApps.License;

class LicenseStatus : ILicenseStatus
{
    public bool Signed { get; internal set; }
    public bool Expired { get; internal set; }
    public bool CorrectHost { get; internal set; }
    public bool Demonstration { get; internal set; }
    
    public string HostName { get; internal set; }
    
    public bool Valid => Signed && !Expired && CorrectHost;
    public bool Found { get; internal set; }
}
