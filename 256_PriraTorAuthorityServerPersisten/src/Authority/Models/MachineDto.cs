/*
 * Plain data holder linking a machine name to an integer pool ID.
 */
namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority.Models;

public class MachineDto
{
    public int ID { get; set; }

    public int PoolId { get; set; }

    public string MachineName { get; set; }
}
