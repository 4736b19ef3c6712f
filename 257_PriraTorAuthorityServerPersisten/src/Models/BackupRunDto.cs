/*
 * Mutable record of one backup run, linked to its backup by BackupId and holding output, file name
 * and errors.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class BackupRunDto
  {
    public int Id { get; set; }
    public int BackupId { get; set; }
    public string Output { get; set; }
    public string FileName { get; set; }
    public string Errors { get; set; }
    public DateTimeOffset Created { get; set; }
    public bool? Deleted { get; set; }
  }
}
