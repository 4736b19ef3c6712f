/*
 * Carries a page id, an optional campaign id, a saved id and a token back together; CampaignId may
 * be null.
 */
using System;

namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class CreateFormResponse
    {
        public string PageId { get; set; }

        public Guid? CampaignId { get; set; }

        public Guid SavedId { get; set; }

        public string Token { get; set; }
    }
}
