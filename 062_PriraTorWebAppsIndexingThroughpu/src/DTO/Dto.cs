/*
 * Plain property bags whose property names match the SQL parameter names used to read and write
 * the Pools and QuotaEntries tables.
 */
namespace PriraTor.WebApps.Indexing.Throughput.DTO
{
    internal class PoolDto
    {
        public string Id { get; set; }
        public DateTime Expiry { get; set; }
        public int Quota { get; set; }
    }

    public class QuotaEntryDto
    {
        public string Id { get; set; }
        public string PoolId { get; set; }
        public string ProcessorId { get; set; }
        public DateTime Timestamp { get; set; }
        public int Units { get; set; }
    }
}
