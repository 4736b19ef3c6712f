// Written for the build (not shipped): the instance form the desktop client's (210) grid input form runs a table query in.
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Placeholders;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public static class ConnectorActionExecutorFactoryExtensions
{
    public static Task<TableQueryResult> ExecuteTableQueryAsync(this ConnectorActionExecutorFactory factory, string connector_id, string action_id,
        ConnectionProfileReference connection_profile_reference, IConnectorSettingsStore local_connection_settings_store, IConnectorSettingsStore action_settings_store,
        PlaceholderReplacer placeholder_replacer, ConnectorUIContext ui_context, CancellationToken cancellation_token, ILogger logger)
        => ConnectorsUtil.ExecuteTableQueryAsync(factory, connector_id, action_id, connection_profile_reference, local_connection_settings_store, action_settings_store,
            placeholder_replacer, ui_context, cancellation_token, logger);
}
