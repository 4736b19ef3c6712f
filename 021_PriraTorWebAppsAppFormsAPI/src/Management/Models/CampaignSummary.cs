/*
 * Summarises one campaign: an id, a name, a status, an optional expiry, and long counters named
 * Active, Pending and Approved. GetCampaignsSummaryResponse returns an array of these.
 */
using System;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class CampaignSummary
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public long Active { get; set; }

        public long Pending { get; set; }

        public CampaignStatus Status { get; set; }

        public DateTimeOffset? Expiry { get; set; }

        public long Approved { get; set; }
    }
}
