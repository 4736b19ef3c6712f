/*
 * Carries no data; Campaign handles it by setting Active to false.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Campaign;

public class CampaignClosed : DomainEvent
{
}
