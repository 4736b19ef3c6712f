/*
 * Names the campaign a form leaves. Form raises it from UnassignFromCampaign, or before
 * reassigning in AssignToCampaign, and handles it by clearing CampaignId.
 */
using System;
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form
{
    public class FormUnassignedFromCampaign : DomainEvent
    {
        public FormUnassignedFromCampaign(Guid campaignId)
        {
            CampaignId = campaignId;
        }

        public FormUnassignedFromCampaign()
        {
        }

        public Guid CampaignId { get; set; }
    }
}
