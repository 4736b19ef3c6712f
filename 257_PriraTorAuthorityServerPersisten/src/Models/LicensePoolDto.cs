/*
 * Mutable record of a license pool, holding its name, notes, license file name and license count.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class LicensePoolDto
  {
    public int Id { get; set; }
    public string Name { get; set; }
    public string Notes { get; set; }
    public string LicenseFileName { get; set; }
    public int LicenseCount { get; set; }
  }
}
