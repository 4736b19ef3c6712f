/*
 * MediatR request carrying a caller-supplied Since string and answered with a
 * QuotaBreakdownResponseModel for forms quota.
 */
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown;

public class GetFormsQuotaBreakdownRequest : IRequest<QuotaBreakdownResponseModel>
{
    public string Since { get; set; }

    public GetFormsQuotaBreakdownRequest(string since)
    {
        Since = since;
    }
}
