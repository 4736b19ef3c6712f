/*
 * Parameterless MediatR request answered with a GetIntegrationStatusModel; it carries no fields.
 */
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard;

public class GetIntegrationStatusRequest : IRequest<GetIntegrationStatusModel>
{
}
