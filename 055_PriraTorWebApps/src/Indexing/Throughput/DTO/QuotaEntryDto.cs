/*
 * Carries one entry's id, pool id, submission id, timestamp and integer unit count as plain
 * settable properties, with no checks.
 */
using System;

namespace PriraTor.WebApps.Indexing.Throughput.DTO
{
    public class QuotaEntryDto
    {
        public string Id { get; set; }
        public string PoolId { get; set; }
        public string SubmissionId { get; set; }
        public DateTime Timestamp { get; set; }
        public int Units { get; set; }
    }
}
