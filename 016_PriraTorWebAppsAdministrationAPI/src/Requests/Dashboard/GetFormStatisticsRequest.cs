/*
 * Parameterless MediatR request whose handler returns form counts as a GetFormStatisticsModel.
 */
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard;

public class GetFormStatisticsRequest : IRequest<GetFormStatisticsModel>
{
}
