using PriraTor.Core.Integrations;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.UI.Wpf.Options;

/// <summary>
/// The unfiltered lookups the connection profile editor uses: the connector or plug-in of a connection profile is
/// found whatever it supports (no capability filter; a licensed capability is still needed).
/// </summary>
internal static class IntegrationManagerCallerForms
{
    public static IIntegrationWrapper GetConnector(this IntegrationManager integration_manager, AppContext app_context, string connector_id, IntegrationContext context)
        => integration_manager.GetConnector(app_context, connector_id, context, IntegrationFilters.SupportsNone);

    public static IIntegrationWrapper GetPlugin(this IntegrationManager integration_manager, AppContext app_context, string plugin_id, IntegrationContext context)
        => integration_manager.GetPlugin(app_context, plugin_id, context, IntegrationFilters.SupportsNone);
}
