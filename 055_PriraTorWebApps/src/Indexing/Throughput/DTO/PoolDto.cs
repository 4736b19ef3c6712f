/*
 * Carries a pool's id, expiry time and integer quota, without validation.
 */
using System;

namespace PriraTor.WebApps.Indexing.Throughput.DTO
{
    class PoolDto
    {
        public string Id { get; set; }
        public DateTime Expiry { get; set; }
        public int Quota { get; set; }
    }
}
