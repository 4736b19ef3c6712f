/*
 * Mutable pair of id and name for a counter type.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class IDCounterTypeDto
  {
    public int Id { get; set; }
    public string Name { get; set; }
  }
}
