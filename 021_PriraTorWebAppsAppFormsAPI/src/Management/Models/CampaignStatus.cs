/*
 * The two states a campaign can be in: open or closed.
 */
namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public enum CampaignStatus
    {
        Open,
        Closed
    }
}
