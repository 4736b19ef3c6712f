/*
 * Cloud license sync state: optional access and refresh tokens, last sync time and two license
 * identifiers.
 */
namespace  PriraTor.WebApps.Administration.Infrastructure.Models.CloudLicense;

public class CloudLicenseConfiguration
{
    public string? AccessToken { get; set; }
    public string? RefreshToken { get; set; }
    public DateTimeOffset? LastSynced { get; set; }
    public Guid? CmsLicenseId { get; set; }
    public int? LicenseId { get; set; }
}
