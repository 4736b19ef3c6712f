/*
 * Creates and stores a new integration instance. The handler builds a template for the requested
 * type and copies the name, description and each setting value from the request onto it. It adds
 * the instance through the repository and returns it wrapped in a model.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN
{
    public class CreateIntegrationInstance : IRequest<ConnectorInstanceModel>
    {
        public CreateIntegrationInstance(IntegrationInstance instance)
        {
            Instance = instance;
        }

        public IntegrationInstance Instance { get; }
    }
}

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers
{
    public class CreateIntegrationInstanceHandler : IRequestHandler<CreateIntegrationInstance, ConnectorInstanceModel>
    {
        private readonly IntegrationsRepository _integrationsRepository;

        public CreateIntegrationInstanceHandler(IntegrationsRepository integrationsRepository)
        {
            _integrationsRepository = integrationsRepository;
        }

        public async Task<ConnectorInstanceModel> Handle(CreateIntegrationInstance request, CancellationToken cancellationToken)
        {
            // The request's own instance is never stored; only its type id, name, description and
            // setting values are used.
            var instance = await _integrationsRepository.GenerateNewIntegrationInstanceTemplate(request.Instance.Type.Id, cancellationToken);
            
            instance.Name = request.Instance.Name;
            instance.Description = request.Instance.Description;
            
            // Each template setting must have a request setting with the same id, or
            // requestSetting is null and reading its Value throws.
            foreach (var setting in instance.Connection.Settings)
            {
                var requestSetting = request.Instance.ConnectionSettings.FirstOrDefault(cs => cs.Id == setting.Id);
                setting.Value = requestSetting.Value;
            }

            // The instance is added only after every setting value has been copied.
            await _integrationsRepository.AddConnectorInstance(instance);
            
            return new ConnectorInstanceModel(instance);
        }
    }
}
