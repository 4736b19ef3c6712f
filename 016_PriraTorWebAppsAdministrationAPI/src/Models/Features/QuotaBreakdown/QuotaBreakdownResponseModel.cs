/*
 * Wraps an array of per-page quota consumption rows as Results.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown
{
    public class QuotaBreakdownResponseModel
    {
        public QuotaBreakdownSummary[] Results { get; set; }
    }
}
