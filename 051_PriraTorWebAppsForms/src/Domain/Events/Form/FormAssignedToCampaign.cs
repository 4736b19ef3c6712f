/*
 * Domain event linking a form to a campaign by id; the parameterless constructor leaves CampaignId
 * as Guid.Empty.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Form;

public class FormAssignedToCampaign : DomainEvent
{
    public Guid CampaignId { get; set; }

    public FormAssignedToCampaign()
    {
    }

    public FormAssignedToCampaign(Guid campaignId)
    {
        CampaignId = campaignId;
    }
}
