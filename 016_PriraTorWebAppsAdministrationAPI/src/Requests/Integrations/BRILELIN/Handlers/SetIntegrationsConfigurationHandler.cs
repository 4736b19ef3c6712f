/*
 * Overwrites the endpoint, API key and SSL-error flag in the cached integration settings with the
 * values from the request, then persists the settings through the settings manager.
 */
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers;

public class SetIntegrationsConfigurationHandler : IRequestHandler<SetIntegrationsConfiguration>
{
    private readonly SettingsManager _settingsManager;

    public SetIntegrationsConfigurationHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public async Task Handle(SetIntegrationsConfiguration request,
        CancellationToken cancellationToken)
    {
        var update = request.Configuration;

        var integrationSettings = _settingsManager.Cached.IntegrationSettings;

        // All three fields are replaced, so an empty or null value in the request clears the
        // stored one rather than keeping it.
        integrationSettings.Endpoint = update.Endpoint;
        integrationSettings.ApiKey = update.ApiKey;
        integrationSettings.IgnoreSslErrors = update.IgnoreSslErrors;

        await _settingsManager.Save(true);
    }
}
