/*
 * At startup, deletes the stored tokens of each configured connection profile whose
 * ResetTokenOnStartup flag is set, using one token repository created for this run. Errors inside
 * the run are logged instead of rethrown. The repository is disposed at the end if it implements
 * IDisposable.
 */
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Settings;
using PriraTor.Integrations.TokenServices;

using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations;

public class ConnectionProfileService
{
    private readonly ILogger _logger;

    private readonly ConnectorServices _connectorServices;

    private readonly IApplicationSettingsProvider _configProvider;

    public ConnectionProfileService(
        ConnectorServices connector_services,
        IApplicationSettingsProvider config_provider,
        ILogger logger)
    {
        _logger = logger;
        _connectorServices = connector_services;
        _configProvider = config_provider;
    }

    public async Task ResetTokensForStartup(CancellationToken cancellation_token)
    {
        // Declared outside the try so the finally block can dispose it even when creation or
        // enumeration fails. It stays null if CreateTokenRepository throws, and the type check
        // then skips disposal.
        ITokenRepository token_repository = null;

        try
        {
            token_repository = _connectorServices.CreateTokenRepository();

            foreach (var connection_profile in _configProvider.AppConfig.ConnectionProfiles)
            {
                if (!connection_profile.ResetTokenOnStartup)
                {
                    continue;
                }

                // Each profile has its own try, so a failed delete is logged and the remaining
                // profiles are still processed. The token is addressed by the profile's Meta.Uid.
                try
                {
                    _logger.LogInformation(
                        "Resetting token for connection profile {Name} (Uid={Uid})",
                        connection_profile.Name,
                        connection_profile.Meta.Uid);

                    await token_repository.DeleteAsync(connection_profile.Meta.Uid, cancellation_token);
                }
                catch (Exception exception)
                {
                    _logger.LogError(
                        exception,
                        "Failed to reset token for connection profile {Name} (Uid={Uid}). Ex={Exception}",
                        connection_profile.Name,
                        connection_profile.Meta.Uid,
                        exception);
                }
            }
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Reset connection profile tokens failed. Ex={Exception}", exception);
        }
        finally
        {
            if (token_repository is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }
    }
}
