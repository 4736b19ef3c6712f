using MediatR;

using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN;

/// <summary>
/// Returns a list of all the Integration instances configured by this user.
/// </summary>
public class GetIntegrationsQuery : IRequest<IntegrationInstance[]>
{
}
