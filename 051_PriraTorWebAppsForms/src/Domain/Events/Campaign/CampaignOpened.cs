/*
 * Carries no data; Campaign handles it by setting Active back to true.
 */
using PriraTor.WebApps.Common.Domain;

namespace PriraTor.WebApps.Forms.Domain.Events.Campaign;

public class CampaignOpened : DomainEvent
{
}
