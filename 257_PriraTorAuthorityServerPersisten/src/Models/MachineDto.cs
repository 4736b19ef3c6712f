/*
 * Mutable record that links a machine name to a pool through PoolId.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class MachineDto
  {
    public int Id { get; set; }
    public int PoolId { get; set; }
    public string MachineName { get; set; }
  }
}
