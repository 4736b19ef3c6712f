/*
 * Parameterless MediatR request answered with one QuotaPeriodModel per forms pool expiry.
 */
using PriraTor.WebApps.Administration.API.Models.Features.QuotaBreakdown;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.QuotaBreakdown
{
    public class GetFormsQuotaPeriodsRequest : IRequest<QuotaPeriodModel[]>
    {
    }
}
