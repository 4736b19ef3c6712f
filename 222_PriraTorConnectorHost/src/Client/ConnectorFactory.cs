using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using PriraTor.Connectors.Manifest;
using PriraTor.ConnectorsHost;
using Microsoft.Extensions.Logging;

namespace PriraTor.ConnectorHost.Client;

/// <summary>
/// The <see cref="ConnectorFactory"/> class is a proxy factory for <see cref="Connector"/> instances
/// </summary>
[SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable.")]
internal sealed class ConnectorFactory
{
    /// <summary>
    /// Shared by every connector this factory creates; it is also handed to each connector's
    /// service collection.
    /// </summary>
    private readonly ILogger _logger;
    private readonly ConnectorAssembly _assembly;
    private readonly Dictionary<string, Connector> _connectors;
    private readonly IConnectorServiceCollectionFactory _serviceCollectionFactory;
    private readonly object _lock = new();
    private ConnectorManifest? _manifest;

    public ConnectorFactory(string assembly_path,
                              IConnectorServiceCollectionFactory service_collection_factory,
                              ILogger logger)
    {
        _assembly = new ConnectorAssembly(assembly_path, logger);
        _connectors = new Dictionary<string, Connector>(StringComparer.CurrentCultureIgnoreCase);
        _serviceCollectionFactory = service_collection_factory;
        _logger = logger;
    }

    /// <summary>
    /// Creates an instance of a connector by id
    /// </summary>
    /// <param name="id">The connector id</param>
    public Connector Create(string id)
    {
        // Lookup and construction run under the lock, but loading the connector runs outside it,
        // so a slow load does not block lookups of other ids.
        var connector = GetOrAddConnector(id);

        connector.EnsureLoaded();

        return connector;
    }

    /// <summary>
    /// Gets or add a connector to the collection
    /// </summary>
    /// <param name="id">The connector id</param>
    /// <returns>The connector proxy instance</returns>
    /// <exception cref="ArgumentException">throws if the connector id was not found</exception>
    private Connector GetOrAddConnector(string id)
    {
        lock (_lock)
        {
            // Ids match with current-culture case-insensitive comparison, so "Scan" and "scan"
            // return the same cached proxy.
            if (_connectors.TryGetValue(id, out var connector))
            {
                return connector;
            }

            // The assembly is loaded only on the first miss; cached hits never touch it.
            _assembly.EnsureLoaded();

            // The manifest is generated once and reused for every later id, so connectors added to
            // the assembly after the first miss are not seen.
            _manifest ??= _assembly.GenerateManifest();

            var client_connector_info = _manifest.ClientConnectors.FirstOrDefault(x => x.Id.Equals(id, StringComparison.CurrentCultureIgnoreCase))
                                        ?? throw new ArgumentException($"Could not find connector id '{id}'");

            connector = new Connector(_assembly, client_connector_info, _logger, _serviceCollectionFactory);

            // Keyed by the manifest's Id rather than the caller's id; the case-insensitive
            // comparer still lets both spellings hit this entry.
            _connectors[connector.Id] = connector;

            return connector;
        }
    }
}
