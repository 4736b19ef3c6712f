/*
 * Read-side campaign summary holding counts, status, page and optional expiry. Expiry state is
 * computed on each read.
 */
using System;
using PriraTor.WebApps.Forms.Queries;

namespace PriraTor.WebApps.Forms.Queries.Handlers
{
    public class CampaignSummary : ICampaignSummary
    {
        public Guid Id { get; set; }

        public long Total { get; set; }
        
        public long Active { get; set; }
        
        public long Approved { get; set; }
        
        public long Pending { get; set; }
        
        public CampaignStatus Status { get; set; } 
        
        public string Name { get; set; }
        
        public string PageId { get; set; }
        
        public DateTimeOffset? Expiry { get; set; }
        
        /// <summary>
        /// False when Expiry is null; otherwise it is rechecked against UtcNow on every access.
        /// </summary>
        public bool Expired => Expiry.HasValue && Expiry.Value < DateTimeOffset.UtcNow;
    }
}
