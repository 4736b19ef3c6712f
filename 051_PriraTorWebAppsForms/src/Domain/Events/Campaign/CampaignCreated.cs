/*
 * Carries the new campaign's id, name and page id, which Campaign copies into its Id, Name and
 * PageId when it handles the event.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Campaign;

public class CampaignCreated : DomainEvent
{
    public CampaignCreated()
    {
    }

    public CampaignCreated(Guid campaignId, string name, string pageId)
    {
        CampaignId = campaignId;
        Name = name;
        PageId = pageId;
    }
    
    public string Name { get; set; }
    
    public string PageId { get; set; }

    public Guid CampaignId { get; set; }
}
