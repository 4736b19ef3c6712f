/*
 * Reports whether the external integration service is configured by reading the cached settings.
 * When it is, the handler asks MediatR for the integrations configuration and summarises the
 * instances it finds there.
 */
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard.Handler;

public class GetIntegrationStatusHandler : IRequestHandler<GetIntegrationStatusRequest, GetIntegrationStatusModel>
{
    private readonly IMediator _mediator;
    private readonly SettingsManager _settingsManager;

    public GetIntegrationStatusHandler(IMediator mediator, SettingsManager settingsManager) {
        _mediator = mediator;
        _settingsManager = settingsManager;
    }

    public async Task<GetIntegrationStatusModel> Handle(GetIntegrationStatusRequest request, CancellationToken cancellationToken)
    {
        var response = new GetIntegrationStatusModel
        {
            isConfigured = !string.IsNullOrEmpty(_settingsManager.Cached.IntegrationSettings?.Endpoint)
        };

        // Without an endpoint the handler stops here, leaving the running, count and error fields
        // at their defaults.
        if (!response.isConfigured)
        {
            return response;
        }

        response.integrationsConfiguration = await _mediator.Send(new GetIntegrationsConfiguration(), cancellationToken);
        // Running is inferred only from receiving a non-null configuration.
        response.isRunning = response.integrationsConfiguration != null;

        if (response.integrationsConfiguration?.Service != null)
        {
            // The count stays null when the service reports no instance list, and
            // HasConfigurationErrors is set only if some instance carries an error message.
            response.configuredIntegrations = response.integrationsConfiguration.Service.IntegrationInstances?.Count();
            if (response.integrationsConfiguration.Service.IntegrationInstances?.Any(y => y.ErrorMessage != null) == true)
            {
                response.HasConfigurationErrors = true;
            }
        }

        return response;
    }
}
