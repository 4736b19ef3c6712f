/*
 * Returns a new, unsaved integration instance template for a type id. The repository builds the
 * template, and the handler wraps it in a model so a caller can fill in settings before creating
 * the instance.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN
{
    /// <summary>
    /// Carries only the integration type id that selects which template to build.
    /// </summary>
    public class GetIntegrationInstanceTemplate : IRequest<ConnectorInstanceModel>
    {
        public GetIntegrationInstanceTemplate(string typeId)
        {
            TypeId = typeId;
        }

        public string TypeId { get; }
    }
}

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers
{
    public class GetIntegrationInstanceTemplateHandler : IRequestHandler<GetIntegrationInstanceTemplate, ConnectorInstanceModel>
    {
        private readonly IntegrationsRepository _integrationsRepository;

        public GetIntegrationInstanceTemplateHandler(IntegrationsRepository integrationsRepository)
        {
            _integrationsRepository = integrationsRepository;
        }

        public async Task<ConnectorInstanceModel> Handle(GetIntegrationInstanceTemplate request, CancellationToken cancellationToken)
        {
            // Nothing is stored here; the template is only built and returned.
            var integrationInstance = await _integrationsRepository.GenerateNewIntegrationInstanceTemplate(request.TypeId, cancellationToken);
            return new ConnectorInstanceModel(integrationInstance);
        }
    }
}
