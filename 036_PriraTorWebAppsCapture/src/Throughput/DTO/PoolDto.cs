/*
 * Holds one pool's license, expiry and quota; Consumed is nullable, so an unset usage total
 * differs from zero.
 */
using System;

namespace PriraTor.WebApps.Capture.Throughput.DTO
{
    public class PoolDto
    {
        public string Id { get; set; } = default!;
        public string License { get; set; } = default!;
        public DateTime Expiry { get; set; } = default!;
        public long Quota { get; set; }
        public long? Consumed { get; set; }
    }
}
