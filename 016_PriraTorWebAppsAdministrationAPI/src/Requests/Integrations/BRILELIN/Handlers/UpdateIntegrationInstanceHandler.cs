/*
 * Loads an existing integration instance from the repository and overwrites its name, description
 * and connection setting values from the request. It then hands the instance back to the
 * repository and returns it as a ConnectorInstanceModel.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Integrations.BRILELIN;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class UpdateIntegrationInstanceHandler : IRequestHandler<UpdateIntegrationInstance,
    ConnectorInstanceModel>
{
    private readonly IntegrationsRepository _integrationsRepository;
    
    public UpdateIntegrationInstanceHandler(IntegrationsRepository integrationsRepository)
    {
        _integrationsRepository = integrationsRepository;
    }

    public async Task<ConnectorInstanceModel> Handle(UpdateIntegrationInstance request,
        CancellationToken cancellationToken)
    {
        var existingIntegrationInstance =
            await _integrationsRepository.GetExistingIntegrationInstance(request.Instance.Id, cancellationToken);

        existingIntegrationInstance.Name = request.Instance.Name;
        existingIntegrationInstance.Description = request.Instance.Description;

        // The loop walks the stored settings and looks each one up by Id in the request. Request
        // settings without a stored match are ignored, and this loop never adds or removes
        // settings.
        foreach (var setting in existingIntegrationInstance.Connection.Settings)
        {
            var update = request.Instance.ConnectionSettings.FirstOrDefault(cs => cs.Id == setting.Id);

            setting.Value = update.Value;
        }
        
        _integrationsRepository.UpdateExistingConnectorInstance(existingIntegrationInstance);

        return new ConnectorInstanceModel(existingIntegrationInstance);
    }
}
