/*
 * Names an ID counter type by its integer ID and its name.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class IDCounterType
    {
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
