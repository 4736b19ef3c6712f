/*
 * Carries three counts named Active, Pending and Approved together with a sequence of campaign
 * summaries, and has no logic.
 */
using System.Collections.Generic;
using PriraTor.WebApps.App.Forms.API.Models;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class GetSummaryResponse
    {
        public long Active { get; set; }
        public long Pending { get; set; }
        public long Approved { get; set; }
        public IEnumerable<CampaignSummary> Campaigns { get; set; }
    }
}
