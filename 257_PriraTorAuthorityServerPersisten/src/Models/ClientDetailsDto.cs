/*
 * Mutable record of a client in a pool, holding computer, domain and user names plus last-check
 * and connected-since times.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class ClientDetailsDto
  {
    public int Id { get; set; }
    public int PoolId { get; set; }
    public string ComputerName { get; set; }
    public string DomainName { get; set; }
    public string UserName { get; set; }
    public DateTimeOffset LastCheck { get; set; }
    public DateTimeOffset ConnectedSince { get; set; }
  }
}
