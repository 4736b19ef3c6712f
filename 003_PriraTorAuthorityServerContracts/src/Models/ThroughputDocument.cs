/*
 * Pairs a document's file name with its page count.
 */
namespace PriraTor.AuthorityServer.Contracts.Models
{
    public class ThroughputDocument
    {
        public string Filename { get; set; }
        public int Pages { get; set; }
    }
}
