using PriraTor.Integrations.Connectors.Client;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Placeholders;

namespace PriraTor.Desktop.UI.Wpf.SearchAndRedact;

/// <summary>
/// The form the search-and-redact presenter uses to ask connectors with no connection settings for their actions: a
/// context with no connection (an empty connection id, so no stored token is found for it).
/// </summary>
internal static class ConnectorServicesCallerForms
{
    public static ConnectorContext CreateContext(this ConnectorServices connector_services, IConnectorAdapter connector, PlaceholderReplacer? placeholder_replacer,
        ConnectorUIContext ui_context)
        => connector_services.CreateContext(connector, placeholder_replacer!, ui_context, new ConnectionId(string.Empty));
}
