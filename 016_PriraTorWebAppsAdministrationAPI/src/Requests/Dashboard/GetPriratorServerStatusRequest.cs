/*
 * Parameterless MediatR request whose handler gathers instance, pool and route counts.
 */
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard;

public class GetPriratorServerStatusRequest : IRequest<GetPriratorServerStatusModel>
{
}
