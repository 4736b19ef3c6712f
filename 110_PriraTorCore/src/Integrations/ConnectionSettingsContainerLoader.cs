/*
 * Decides which settings a connector uses: those of a referenced connection profile, or the local
 * ones of the object that uses the connector. The three Load overloads run the same steps and
 * differ only in what they return. Each looks up the profile when the reference is assigned,
 * follows a connector alias one step, checks that the profile targets integration_id, and builds
 * the result from that profile. When no profile is referenced, each falls back to the caller's
 * local value. Failures come back as Success false with a message that is also logged as a
 * warning.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;

using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Integrations;

internal class ConnectionSettingsContainerLoader
{
    private readonly IApplicationSettingsProvider _settingsProvider;
    private readonly ILogger _logger;

    public ConnectionSettingsContainerLoader(
        IApplicationSettingsProvider settings_provider,
        ILogger logger
    )
    {
        _settingsProvider = settings_provider;
        _logger = logger;
    }

    /// <summary>
    /// A referenced profile yields a container from
    /// ConnectionSettingsContainerBuilder.ForConnectionProfile, so its Meta.Uid, connector settings
    /// and plugin settings replace the local container as a whole. Otherwise the local container is
    /// returned exactly as passed.
    /// </summary>
    public (bool Success, IConnectionSettingsContainer Settings, string Error) Load(
        ConnectionProfileReference connection_profile_reference,
        string integration_id,
        IConnectionSettingsContainer local_connection_settings_container,
        PlaceholderReplacer placeholder_replacer)
    {
        ConnectionProfileConfiguration connection_profile = null;

        // An unassigned or null reference skips both lookup and validation, so no target check
        // applies to the local settings.
        if (connection_profile_reference != null && connection_profile_reference.IsAssigned)
        {
            var (selected, error_message) =
                SelectConnectionProfileAndResolveAlias(connection_profile_reference, placeholder_replacer, out connection_profile);

            if (!selected)
            {
                return (false, null, error_message);
            }

            var (valid, error) = EnsureValidTarget(connection_profile, integration_id);
            if (!valid)
            {
                return (false, null, error);
            }
        }

        // If a connection profile is specified we use that OTHERWISE we use the configuration
        // specified by the parent object, e.g a job, kfi, upload
        if (connection_profile != null)
        {
            var container = new ConnectionSettingsContainerBuilder().ForConnectionProfile(connection_profile);

            return (true, container, null);
        }

        return (true, local_connection_settings_container, null);
    }

    /// <summary>
    /// This form yields a settings store and an id. For a referenced profile these are a
    /// ConnectorIdAndCategoryAwareSettingsStore over the profile's connector settings, built with
    /// integration_id and the Connection category, and the profile's id. Otherwise they are the
    /// local store and local id passed in.
    /// </summary>
    public (bool Success, IConnectorSettingsStore ConnectionSettingsStore, ConnectionId ConnectionId, string ErrorMessage) Load(
        ConnectionProfileReference connection_profile_reference,
        string integration_id,
        ConnectionId local_connection_id,
        IConnectorSettingsStore local_connection_settings_container,
        PlaceholderReplacer placeholder_replacer)
    {
        ConnectionProfileConfiguration connection_profile = null;

        if (connection_profile_reference != null && connection_profile_reference.IsAssigned)
        {
            var (selected, error_message) =
                SelectConnectionProfileAndResolveAlias(connection_profile_reference, placeholder_replacer, out connection_profile);

            if (!selected)
            {
                return (false, null, null, error_message);
            }

            var (valid, error) = EnsureValidTarget(connection_profile, integration_id);
            if (!valid)
            {
                return (false, null, null, error);
            }
        }

        // If a connection profile is specified we use that OTHERWISE we use the configuration
        // specified by the parent object, e.g a job, kfi, upload
        if (connection_profile != null)
        {
            var connection_id = new ConnectionIdBuilder().ForConnectionProfile(connection_profile);

            var settings = new ConnectorIdAndCategoryAwareSettingsStore(
                integration_id,
                ConnectorSettingCategories.Connection,
                connection_profile.ConnectorSettings,
                _logger);

            return (true, settings, connection_id, null);
        }

        return (true, local_connection_settings_container, local_connection_id, null);
    }
    
    
    /// <summary>
    /// Resolves only plugin settings. A referenced profile's PluginSettings replace the local
    /// plugin settings entirely; the two are never merged.
    /// </summary>
    public (bool success, PluginSettings settings, string error_message) Load(
        ConnectionProfileReference connection_profile_reference,
        string integration_id,
        PluginSettings local_connection_settings_container,
        PlaceholderReplacer placeholder_replacer)
    {
        ConnectionProfileConfiguration connection_profile = null;

        if (connection_profile_reference != null && connection_profile_reference.IsAssigned)
        {
            var (selected, error_message) =
                SelectConnectionProfileAndResolveAlias(connection_profile_reference, placeholder_replacer, out connection_profile);

            if (!selected)
            {
                return (false, null, error_message);
            }

            var (valid, error) = EnsureValidTarget(connection_profile, integration_id);
            if (!valid)
            {
                return (false, null, error);
            }
        }

        // If a connection profile is specified we use that OTHERWISE we use the configuration
        // specified by the parent object, e.g a job, kfi, upload
        if (connection_profile != null)
        {
            return (true, connection_profile.PluginSettings, null);
        }

        return (true, local_connection_settings_container, null);
    }

    



    /// <summary>
    /// Assigns connection_profile on every path, and it is null whenever success is false. The Load
    /// methods return before using it in that case.
    /// </summary>
    private (bool success, string error_message) SelectConnectionProfileAndResolveAlias(
        ConnectionProfileReference connection_profile_reference,
        PlaceholderReplacer placeholder_replacer,
        out ConnectionProfileConfiguration connection_profile)
    {
        // With a dynamic name, placeholders in Name are replaced first and the result is looked up
        // by name only; the Uid is not used.
        if (connection_profile_reference.UseDynamicName)
        {
            string name = placeholder_replacer.Replace(connection_profile_reference.Name);

            connection_profile = _settingsProvider.AppConfig.ConnectionProfiles.ItemOrNullByName(name);

            if (connection_profile != null)
            {
                // An alias is resolved a single step, and the profile returned from the target
                // lookup is not checked for being an alias itself.
                if (connection_profile.Type == ConnectionTypes.ConnectorAlias)
                {
                    return ResolveAliasedConnectionProfile(connection_profile.AliasOf, out connection_profile);
                }

                return (true, null);
            }

            _logger.LogWarning($"Could not find connection profile with name '{name}'");
            return (false, $"Could not find connection profile with name '{name}'");
        }

        // The Uid is tried first and Name only when no profile has that uid, so a reference whose
        // name is out of date is still found by its uid.
        connection_profile = _settingsProvider.AppConfig.ConnectionProfiles.ItemOrNullByUid(connection_profile_reference.Uid) ??
            _settingsProvider.AppConfig.ConnectionProfiles.ItemOrNullByName(connection_profile_reference.Name);

        if (connection_profile != null)
        {
            if (connection_profile.Type == ConnectionTypes.ConnectorAlias)
            {
                return ResolveAliasedConnectionProfile(connection_profile.AliasOf, out connection_profile);
            }

            return (true, null);
        }

        _logger.LogWarning($"Could not find connection profile by uid or name '{connection_profile_reference.Name}'");
        return (false, $"Could not find connection profile by uid or name '{connection_profile_reference.Name}'");
    }

    private (bool success, string error_message) ResolveAliasedConnectionProfile(
        NamedObjectReference<ConnectionProfileConfiguration> connection_profile_reference,
        out ConnectionProfileConfiguration connection_profile)
    {
        // An alias with an empty AliasOf is reported as an error rather than treated as having no
        // profile.
        if (connection_profile_reference.IsEmpty)
        {
            connection_profile = null;
            _logger.LogWarning("Connection profile is configured as alias but has no target connection profile defined");
            return (false, "Connection profile is configured as alias but has no target connection profile defined");
        }

        connection_profile = _settingsProvider.AppConfig.ConnectionProfiles.ItemOrNullByNamedReference(connection_profile_reference);

        if (connection_profile != null)
        {
            return (true, null);
        }

        _logger.LogWarning($"Could not find aliased connection profile '{connection_profile_reference.Name}'");
        return (false, $"Could not find aliased connection profile '{connection_profile_reference.Name}'");
    }

    /// <summary>
    /// Receives the resolved profile, so for an alias it is the target's TargetId that must match.
    /// The comparison ignores case under the current culture, so "Files" matches "files", and a
    /// null TargetId matches only a null integration_id.
    /// </summary>
    private (bool valid, string error_message) EnsureValidTarget(ConnectionProfileConfiguration connection_profile, string integration_id)
    {
        // Check that the connection_id, i.e. the integration associated with the connection profile is the
        // same as the connection_id, i.e the integration associated with this particular usage of the profile
        if (!String.Equals(connection_profile.TargetId, integration_id, StringComparison.CurrentCultureIgnoreCase))
        {
            _logger.LogWarning("Connection profile has mismatched target");
            return (false, "Connection profile has mismatched target");
        }

        return (true, null);
    }
}
