/*
 * Whether a campaign is open or closed.
 */
namespace PriraTor.WebApps.Forms.Models;

public enum CampaignStatus
{
    Open,
    Closed
}
