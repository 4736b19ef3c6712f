/*
 * Carries a campaign's new name and an expiry that may be null.
 */
using System;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class UpdateCampaignRequestPayload
    {
        public string Name { get; set; }
        public DateTimeOffset? Expiry { get; set; }
    }
}
