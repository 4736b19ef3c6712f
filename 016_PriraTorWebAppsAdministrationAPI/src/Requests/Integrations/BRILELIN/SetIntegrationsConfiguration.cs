/*
 * Request that carries an update to the integrations configuration and returns no value.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN
{
    public class SetIntegrationsConfiguration : IRequest
    {
        public SetIntegrationsConfiguration(UpdateIntegrationsConfiguration configuration)
        {
            Configuration = configuration;
        }

        public UpdateIntegrationsConfiguration Configuration { get; }
    }
}
