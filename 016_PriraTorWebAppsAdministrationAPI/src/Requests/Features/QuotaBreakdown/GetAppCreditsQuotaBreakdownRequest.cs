/*
 * Carries the cut-off for an app credit quota breakdown query as a raw string, which is set
 * through the constructor.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;

namespace PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown
{
    public class GetAppCreditsQuotaBreakdownRequest : IRequest<QuotaBreakdownResponseModel>
    {
        public GetAppCreditsQuotaBreakdownRequest(string since)
        {
            Since = since;
        }

        public string Since { get; set; }
    }
}
