/*
 * One page of forms with campaign summaries; Limit, Offset and Total are longs, and Total is kept
 * apart from the Forms array length.
 */
namespace PriraTor.WebApps.Administration.API.Models.Management.Forms
{
    public class GetFormManagementResponse
    {
        public long Limit { get; set; }
        public long Offset { get; set; }
        public ManagementForm[]? Forms { get; set; }
        public ManagementCampaignSummary[]? Campaigns { get; set; }
        public long Total { get; set; }
    }
}
