/*
 * Carries the new name, which Campaign raises on every Rename call, even when the name is
 * unchanged.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Campaign;

public class CampaignRenamed : DomainEvent
{
    public string Name { get; set; }

    public CampaignRenamed(string name)
    {
        Name = name;
    }
    
    public CampaignRenamed()
    {
    }
}
