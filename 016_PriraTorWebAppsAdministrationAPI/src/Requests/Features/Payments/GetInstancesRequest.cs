/*
 * Internal, parameterless MediatR request whose handler answers with an InstanceSummaryModel
 * array.
 */
using PriraTor.WebApps.Administration.API.Models.Features.Payments;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Features.Payments;

class GetInstancesRequest : IRequest<InstanceSummaryModel[]>
{
}
