/*
 * Pairs a machine name with an integer pool index.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class Machine
    {
        public string MachineName { get; set; }
        public int PoolIndex { get; set; }
    }
}
