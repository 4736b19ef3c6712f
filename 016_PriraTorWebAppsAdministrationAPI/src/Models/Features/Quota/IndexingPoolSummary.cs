/*
 * Summary of an indexing quota pool, with its Id, expiry time, Total and Used counts and an Active
 * flag.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Features.Quota
{
    public class IndexingPoolSummary
    {
        public Guid Id { get; set; }

        public DateTime Expiry { get; set; }

        public int Total { get; set; }

        public int Used { get; set; }

        public bool Active { get; set; }
    }
}
