/*
 * Open or closed state of a campaign, with Open as the default value.
 */
namespace PriraTor.WebApps.Forms.Queries
{
    public enum CampaignStatus
    {
        Open,
        Closed
    }
}
