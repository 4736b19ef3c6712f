/*
 * Mutable record of a table name with its created and last-modified times.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class TableDto
  {
    public int Id { get; set; }
    public string TableName { get; set; }
    public DateTimeOffset Created { get; set; }
    public DateTimeOffset LastModified { get; set; }
  }
}
