using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Integrations.Licensing;
using PriraTor.Connectors.Manifest.Client;

namespace PriraTor.Integrations.Connectors.Client
{
    /// <summary>
    /// A loaded client connector as the application sees it. Holds what the parts built so far
    /// call; the core's connector code adds to it as it is brought in.
    /// </summary>
    public interface IConnectorAdapter
    {
        string Id { get; }
        string DisplayName { get; }
        string DocumentationPath { get; }

        /// <summary>The connector's actions as its manifest lists them.</summary>
        IReadOnlyList<IClientActionInfo> ActionsCatalogue { get; }

        /// <summary>What the application licence allows this connector to do.</summary>
        ConnectorLicenseInfo LicenseInfo { get; }

        bool SupportsImportDocument { get; }
        bool SupportsImportDocuments { get; }
        bool SupportsOutputDocument { get; }
        bool SupportsKfiBrowsing { get; }
        bool SupportsValidation { get; }
        bool SupportsUploadDocument { get; }
        bool SupportsRoutingImport { get; }
        bool SupportsRoutingOutput { get; }
        bool SupportsTableQuery { get; }
        bool SupportsDataSourceLookup { get; }

        /// <summary>The connector's services, built when it was loaded; null while it is not loaded.</summary>
        ServiceProvider? ServiceProvider { get; }

        ILogger GetLogger();

        bool IsLoaded { get; }

        /// <summary>Loads the connector when it is not loaded yet; false when it cannot be loaded.</summary>
        bool EnsureLoaded();

        /// <summary>Loads the connector when needed and holds it loaded until the context is disposed.</summary>
        IOperationContext GetOperationContext();
    }

    /// <summary>
    /// The loaded client connectors, enumerable in load order and found by id.
    /// </summary>
    public interface IConnectorsManager : IEnumerable<IConnectorAdapter>
    {
        bool ContainsId(string connector_id);

        /// <summary>The connector with this id; an unknown id throws KeyNotFoundException.</summary>
        IConnectorAdapter this[string connector_id] { get; }
    }
}
