/*
 * Request that carries an edited integration instance and returns its model.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN
{
    public class UpdateIntegrationInstance : IRequest<ConnectorInstanceModel>
    {
        public UpdateIntegrationInstance(IntegrationInstance instance)
        {
            Instance = instance;
        }
        
        public IntegrationInstance Instance { get; }
    }
}
