/*
 * Describes a quota period, holding both its Display text and its Expiry as strings.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown
{
    public class QuotaPeriodModel
    {
        public string Display { get; set; }
        public string Expiry { get; set; }
    }
}
