/*
 * MediatR request whose Since, a yyyy-MM-dd day or null/empty for the licence's indexing expiry,
 * picks the indexing pool to break down.
 */
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown;

public class GetIndexingQuotaBreakdownRequest : IRequest<QuotaBreakdownResponseModel>
{
    public string Since { get; set; }

    public GetIndexingQuotaBreakdownRequest(string since)
    {
        Since = since;
    }
}
