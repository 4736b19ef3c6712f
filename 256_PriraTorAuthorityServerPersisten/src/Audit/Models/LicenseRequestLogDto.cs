// Written for the build: the LicenseRequestLog row that SqliteAuditDbContext maps (same shape as the SQL Server module's LicenseRequestLogDto).
namespace PriraTor.AuthorityServer.Persistence.Sqlite.Audit.Models
{
  /// <summary>
  /// One logged license request; the error model is kept as a type name plus serialized text.
  /// </summary>
  public class LicenseRequestLogDto
  {
    public int Id { get; set; }
    public string Action { get; set; }
    public string Message { get; set; }
    public string DomainName { get; set; }
    public string MachineName { get; set; }
    public int SeatNumber { get; set; }
    public string UserName { get; set; }
    public string LicenseFileName { get; set; }
    public string LicensePoolName { get; set; }
    public bool? Success { get; set; }
    public bool? AlreadyConnected { get; set; }
    public string? ErrorModelType { get; set; }
    public string? ErrorModel { get; set; }
    public DateTimeOffset Created { get; set; }
  }
}
