/*
 * Capability checks on integration wrappers: connectors and plugins both support a global
 * connection, while legacy EDRMS import needs a plugin that advertises single-document import.
 */
using PriraTor.Core.Integrations.Wrappers;

namespace PriraTor.Core.Integrations;

public static class IntegrationExtensions
{
    public static bool SupportsGlobalConnection(this IIntegrationWrapper integration)
    {
        return (integration is ConnectorWrapper || integration is PluginWrapper);
    }

    public static bool SupportsLegacyImportFromEdrms(this IIntegrationWrapper integration)
    {
        return integration is (PluginWrapper)
               && integration.SupportedInterfaces.HasFlag(IntegrationFilters.SupportsImportDocument);
        // Legacy import from EDRMS was only supported for plugins
    }
}
