/*
 * Carries the replacement expiry that Campaign.Expires raises when an existing expiry differs from
 * the requested one.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Campaign;

public class CampaignExpiryChanged : DomainEvent
{
    public CampaignExpiryChanged()
    {
    }

    public DateTimeOffset Expiry { get; set; }

    public CampaignExpiryChanged(DateTimeOffset expiry)
    {
        this.Expiry = expiry;
    }
}
