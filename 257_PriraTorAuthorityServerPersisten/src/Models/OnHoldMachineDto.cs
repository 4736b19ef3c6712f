/*
 * Mutable record that pairs a machine name with a ReleaseTime.
 */
namespace PriraTor.AuthorityServer.Persistence.SqlServer.Models
{
  public class OnHoldMachineDto
  {
    public int Id { get; set; }
    public string MachineName { get; set; }
    public DateTimeOffset ReleaseTime { get; set; }
  }
}
