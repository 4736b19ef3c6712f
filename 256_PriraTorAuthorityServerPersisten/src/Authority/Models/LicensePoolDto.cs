/*
 * Plain data holder for a named pool with notes, a license file name and a count.
 */
namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class LicensePoolDto
{
    public int ID { get; set; }

    public string Name { get; set; }

    public string Notes { get; set; }

    public string LicenseFileName { get; set; }

    public int LicenseCount { get; set; }
}
