/*
 * Reads, edits and saves connection-profile settings for connector targets. For each operation,
 * the connector named by the profile's TargetId supplies an operation context. A connector context
 * is built alongside it, using a no-UI context and a connection id derived from the profile. The
 * operation context then declares the connector's settings into a fresh ConnectorSettings. A
 * settings manager over a store scoped to the connector id and the Connection category loads or
 * saves values in the profile's ConnectorSettings.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Placeholders;
using PriraTor.Server.Web.ConnectionProfiles;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;
using ConnectorSettings = PriraTor.Core.Integrations.Connectors.ConnectorSettings;

namespace PriraTor.Core.Server.Web.ConnectionProfiles;

public class ConnectorConnectionSettingsProvider(AppContext app_context, PlaceholderReplacer placeholder_replacer,
    IConnectorsManager connectors_manager, ILogger logger) : IConnectionSettingsManager
{
    private readonly AppContext _appContext = app_context;
    private readonly PlaceholderReplacer _placeholderReplacer = placeholder_replacer;
    private readonly IConnectorsManager _connectorsManager = connectors_manager;
    private readonly ILogger _logger = logger;

    public string GetTargetDisplayName(string connector_id)
    {
        // Unknown connector ids give null rather than an empty string.
        if (!_connectorsManager.ContainsId(connector_id))
        {
            return null;
        }
        var connector = _connectorsManager[connector_id];
        return connector.DisplayName;
    }

    /// <summary>
    /// Indexes the connectors manager without a ContainsId check, so the target id must name a
    /// known connector.
    /// </summary>
    private (ConnectorContext connector_context, IOperationContext operation_context) GetConnectorOperationContext(string connector_id, PriraTor.Core.Integrations.ConnectionId connection_id)
    {
        var connector = _connectorsManager[connector_id];
        var operation_context = connector.GetOperationContext();
        return (_appContext.ConnectorServices.CreateContext(connector, _placeholderReplacer, ConnectorUIContext.NoUI(_logger), connection_id), operation_context);
    }

    public IList<ConnectionSetting> GetConnectionSettings(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> apply_values = null)
    {
        var connection_id = new ConnectionIdBuilder().ForConnectionProfile(connection_profile);
        var (connector_context, operation_context) = GetConnectorOperationContext(connection_profile.TargetId, connection_id);
        // The nested usings dispose the operation context before the connector context.
        using (connector_context)
        {
            using (operation_context)
            {
                var connector_settings = new ConnectorSettings(_logger);
                // Declaring the settings first gives LoadSettings and the later indexer lookups
                // entries to work on.
                operation_context.ConnectionSettings(connector_context, connector_settings);

                var settings_manager = this.CreateSettingsManager(connector_settings, connection_profile);
                settings_manager.LoadSettings();


                // Caller-supplied values are applied after loading, so they override stored values
                // with the same Id.
                if (apply_values != null)
                {
                    foreach (var item in apply_values)
                    {
                        connector_settings[item.Id].Value = item.Value;
                    }
                }
                // The connector can adjust the settings for editing before they are mapped into
                // the returned ConnectionSetting array.
                connector_settings.OnInitialisedForEdit(connector_context, connector_settings);
                return connector_settings.Select(ConnectionSettingMapper.Map).ToArray();
            }
        }
    }

    public OAuth2AuthenticationOptions GetAuthenticationOptions(ConnectionProfileConfiguration connection_profile,
        IList<ConnectionSetting> connection_settings )
    {
        var connection_id = new ConnectionIdBuilder().ForConnectionProfile(connection_profile);
        var (connector_context, operation_context) = GetConnectorOperationContext(connection_profile.TargetId, connection_id);
        using (connector_context)
        {
            using (operation_context)
            {
                var connector_settings = new ConnectorSettings(_logger);
                operation_context.ConnectionSettings(connector_context, connector_settings);

                var settings_manager = this.CreateSettingsManager(connector_settings, connection_profile);
                settings_manager.LoadSettings();

                // This follows the same load-then-override order as GetConnectionSettings. The
                // connector then builds OAuth2 options from the result instead of the settings
                // being mapped.
                if (connection_settings != null)
                {
                    foreach (var item in connection_settings)
                    {
                        connector_settings[item.Id].Value = item.Value;
                    }
                }
                return operation_context.GetAuthenticationOptions(connector_context, connector_settings);
            }
        }
    }

    public bool SaveConnectionSettings(ConnectionProfileConfiguration connection_profile, IList<ConnectionSetting> connection_settings)
    {
        var connection_id = new ConnectionIdBuilder().ForConnectionProfile(connection_profile);
        var (connector_context, operation_context) = GetConnectorOperationContext(connection_profile.TargetId, connection_id);
        using (connector_context)
        {
            using (operation_context)
            {
                var connector_settings = new ConnectorSettings(_logger);
                operation_context.ConnectionSettings(connector_context, connector_settings);
                // Incoming values are applied directly over the declared settings, with no stored
                // values loaded first. connection_settings must therefore be non-null, and any
                // setting it omits is saved with whatever value the connector declared.
                foreach (var item in connection_settings)
                {
                    connector_settings[item.Id].Value = item.Value;
                }
                var settings_manager = this.CreateSettingsManager(connector_settings, connection_profile);
                // The result of SaveSettings is returned as the success flag.
                return settings_manager.SaveSettings();
            }
        }
    }

    private PriraTor.Core.Integrations.Connectors.IConnectorSettingsManager CreateSettingsManager(PriraTor.Connectors.Sdk.Client.ISettings connector_settings, ConnectionProfileConfiguration connection_profile)
    {
        // A new store and manager are built on each call, so nothing is kept between requests.
        var settings_store = new ConnectorIdAndCategoryAwareSettingsStore(connection_profile.TargetId, ConnectorSettingCategories.Connection, connection_profile.ConnectorSettings, _logger);
        return new ConnectorSettingsManager(connector_settings: connector_settings, settings_store: settings_store, logger: _logger);
    }
}
