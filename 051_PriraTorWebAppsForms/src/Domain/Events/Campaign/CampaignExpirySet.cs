/*
 * Carries the first expiry for a campaign that had none, which Campaign copies into Expiry.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Campaign;

public class CampaignExpirySet : DomainEvent
{
    public CampaignExpirySet()
    {
    }

    public DateTimeOffset Expiry { get; set; }

    public CampaignExpirySet(DateTimeOffset expiry)
    {
        this.Expiry = expiry;
    }
}
