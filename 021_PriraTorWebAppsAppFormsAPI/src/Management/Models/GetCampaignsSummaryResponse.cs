/*
 * Carries an array of campaign summaries; the internal setter lets only code in this assembly
 * assign Campaigns.
 */
namespace PriraTor.WebApps.App.Forms.API.Management.Models
{
    public class GetCampaignsSummaryResponse
    {
        public CampaignSummary[] Campaigns { get; internal set; }
    }
}
