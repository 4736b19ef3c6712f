/*
 * Per-campaign counts of forms by state, with the campaign's status, name, page and optional
 * expiry.
 */
using System;

namespace PriraTor.WebApps.Administration.API.Models.Management.Forms
{
    public class ManagementCampaignSummary
    {
        public Guid Id { get; set; }
        public long Total { get; set; }
        public long Active { get; set; }
        public long Approved { get; set; }
        public long Pending { get; set; }
        public ManagementCampaignStatus Status { get; set; }
        
        public string? Name { get; set; }
        public string? PageId { get; set; }
        public DateTimeOffset? Expiry { get; set; }
        /// <summary>
        /// True only when Expiry is set and already past; a null Expiry never counts as expired, so
        /// an expiry of yesterday gives true and none gives false.
        /// </summary>
        public bool Expired => Expiry.HasValue && Expiry.Value < DateTimeOffset.UtcNow;
    }
}
