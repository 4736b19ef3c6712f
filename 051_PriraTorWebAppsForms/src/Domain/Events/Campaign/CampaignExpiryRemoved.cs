/*
 * Carries no data; Campaign handles it by setting Expiry to null.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Campaign;

public class CampaignExpiryRemoved : DomainEvent
{
}
