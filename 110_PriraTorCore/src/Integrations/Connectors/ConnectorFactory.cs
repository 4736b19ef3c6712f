// Builds Core's connector adapters: one per client connector in a catalogued connector assembly, and one for each
// connector built into the application; written from its callers (AppContext.InitialiseIntegrations and
// ConnectorsManager). Each adapter carries what the licence allows it (IConnectorLicenseQuery).
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Manifest;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations;
using PriraTor.Integrations.Models;

namespace PriraTor.Core.Integrations.Connectors;

internal sealed class ConnectorFactory
{
    private readonly IConnectorLicenseQuery _licenseQuery;
    private readonly IConnectorServiceCollectionFactory _serviceCollectionFactory;
    private readonly IDocumentCombinerFactory _documentCombinerFactory;
    private readonly ILocalSettingsStoreFactory _localSettingsStoreFactory;
    private readonly ILogger _logger;

    public ConnectorFactory(IConnectorLicenseQuery license_query,
                            IConnectorServiceCollectionFactory service_collection_factory,
                            IDocumentCombinerFactory document_combiner_factory,
                            ILocalSettingsStoreFactory local_settings_store_factory,
                            ILogger logger)
    {
        _licenseQuery = license_query;
        _serviceCollectionFactory = service_collection_factory;
        _documentCombinerFactory = document_combiner_factory;
        _localSettingsStoreFactory = local_settings_store_factory;
        _logger = logger;
    }

    /// <summary>
    /// The assembly itself is loaded only when one of its connectors is first used.
    /// </summary>
    public IEnumerable<Connector> Create(IntegrationAssemblyInfo assembly_info, bool include_disabled)
    {
        var assembly = new ConnectorAssembly(assembly_info.FilePath, _logger);
        foreach (var connector_info in assembly_info.ConnectorManifest?.ClientConnectors ?? [])
        {
            if (!include_disabled && !connector_info.Enabled)
            {
                continue;
            }

            yield return new Connector(assembly, connector_info, _licenseQuery.Query(assembly_info, connector_info), _logger, _serviceCollectionFactory);
        }
    }

    /// <summary>
    /// A built-in connector is licensed as the application assembly that holds it.
    /// </summary>
    public Connector CreateInternal(IConnector instance)
    {
        var connector_info = ConnectorAssembly.GetClientConnectorInfo(instance, _logger);
        var assembly_path = instance.GetType().Assembly.Location;
        var assembly_info = new IntegrationAssemblyInfo { FilePath = assembly_path };
        return new Connector(instance, connector_info, _licenseQuery.Query(assembly_info, connector_info), _logger, _serviceCollectionFactory);
    }
}
