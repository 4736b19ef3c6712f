/*
 * Mutable record of a lock on a resource and resource id, naming the user and machine, with a
 * creation time and an optional expiry.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class ResourceLockDto
  {
    public int Id { get; set; }
    public string Resource { get; set; }
    public string ResourceId { get; set; }
    public string User { get; set; }
    public string Machine { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset? Expires { get; set; }
  }
}
