/*
 * Request with no parameters that returns the integrations configuration.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN
{
    public class GetIntegrationsConfiguration : IRequest<IntegrationsConfiguration>
    {
    }
}
