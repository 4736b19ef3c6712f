/*
 * Mutable record of a license file, holding its name, modification date, text, hash and confirmed
 * hash, seat count, and missing and duplicate flags.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class LicenseFileDto
  {
    public int Id { get; set; }
    public string Filename { get; set; }
    public DateTimeOffset FileModDate { get; set; }
    public string LicenseText { get; set; }
    public string LicenseHash { get; set; }
    public int Seats { get; set; }
    public string ConfirmedHash { get; set; }
    public bool? FileIsMissing { get; set; }
    public bool? FileIsDuplicate { get; set; }
    public DateTimeOffset Created { get; set; }
    /// <summary>
    /// Expires is nullable, so a license file can carry no expiry at all.
    /// </summary>
    public DateTimeOffset? Expires { get; set; }
  }
}
