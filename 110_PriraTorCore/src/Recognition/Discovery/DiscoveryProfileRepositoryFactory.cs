/*
 * Chooses which discovery profile repository serves a KfiFieldConfiguration. A settings-backed
 * repository is always built first. When the field asks for Authority Server sync, and both the
 * endpoint and the profile set uid are usable, an Authority Server repository is built around that
 * settings repository. Otherwise the settings repository is returned, with a warning saying why
 * the sync could not be used.
 */
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.Configuration.Models;
using PriraTor.Discovery.Abstractions;
using PriraTor.Discovery.Settings;

using Microsoft.Extensions.Logging;

using System;

namespace PriraTor.Core.Recognition.Discovery;

public class DiscoveryProfileRepositoryFactory
{
    private readonly ILogger _logger;
    private readonly SettingsDiscoveryProfileRepositoryFactory _settingsRepositoryFactory;
    private readonly AuthorityServerDiscoveryProfileRepositoryFactory _authorityServerRepositoryFactory;
    private readonly IAuthorityServerEndpointOptionsAccessor _authorityServerEndpointProvider;

    public DiscoveryProfileRepositoryFactory(
        ILogger logger,
        IAuthorityServerEndpointOptionsAccessor authority_server_endpoint_provider,
        SettingsDiscoveryProfileRepositoryFactory settings_repository_factory,
        AuthorityServerDiscoveryProfileRepositoryFactory authority_server_repository_factory)
    {
        _logger = logger;
        _settingsRepositoryFactory = settings_repository_factory;
        _authorityServerRepositoryFactory = authority_server_repository_factory;
        _authorityServerEndpointProvider = authority_server_endpoint_provider;
    }

    public IDiscoveryProfileRepository Create(KfiFieldConfiguration field)
    {
        // Built before any check because it is both the fallback result and the inner repository
        // handed to the Authority Server factory.
        var settingsRepository = _settingsRepositoryFactory.Create(field);

        if (field.SyncDiscoveryProfilesToAuthorityServer)
        {
            var endpointConfigured = _authorityServerEndpointProvider.EndpointOptions.IsConfigured();

            if (endpointConfigured)
            {
                // The "D" format accepts only the hyphenated 36-character form, so braced,
                // parenthesised or hyphen-free uids fall through to the warning and the
                // settings-only repository.
                if (Guid.TryParseExact(field.DiscoveryProfileSetUid, "D", out var profileSetUid))
                {
                    return _authorityServerRepositoryFactory.Create(profileSetUid, settingsRepository);
                }

                _logger.LogWarning("Sync discovery profiles to Authority Server is enabled, but profile set uid is invalid or missing");
            }
            else
            {
                _logger.LogWarning("Sync discovery profiles to Authority Server is enabled, but Authority Server is not configured");
            }
        }

        return settingsRepository;
    }
}
