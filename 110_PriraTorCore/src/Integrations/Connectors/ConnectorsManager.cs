// The loaded client connectors (Core's IConnectorsManager); written from its callers (AppContext, the deferred
// startup loaders, IntegrationManager and the connector extensions).
using System.Collections;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Models;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// Connectors from the catalogue and built-in ones share one list, keyed by id with a
/// case-insensitive comparison; the manager owns them and disposes each one it keeps or rejects.
/// </summary>
public sealed class ConnectorsManager : IConnectorsManager, IDisposable
{
    private readonly ILogger _logger;
    private readonly ConnectorFactory _factory;
    private readonly List<Connector> _connectors = [];
    /// <summary>
    /// Guards every read and write of the list, because loading and lookups can happen on different
    /// threads.
    /// </summary>
    private readonly object _lock = new();

    internal ConnectorsManager(ILogger logger, ConnectorFactory factory, IConnectorServiceCollectionFactory service_collection_factory)
    {
        _logger = logger;
        _factory = factory;
    }

    /// <summary>
    /// A connector whose id is already loaded is skipped with a warning, so the first one loaded wins.
    /// Catalogue entries have already been filtered for enabled connectors.
    /// </summary>
    public void LoadFromCatalogue(IEnumerable<IntegrationAssemblyInfo> assemblies)
    {
        foreach (var assembly_info in assemblies)
        {
            try
            {
                // include_disabled is true, so disabled connectors are added as well. A throw for
                // one assembly is logged and skips only that assembly's remaining connectors; the
                // other assemblies still load.
                foreach (var connector in _factory.Create(assembly_info, include_disabled: true))
                {
                    Add(connector);
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged, not the stack, and the failure is not rethrown to
                // the caller.
                _logger.LogError("Failed to load connectors from '{FilePath}': {Message}", assembly_info.FilePath, ex.Message);
            }
        }
    }

    public void LoadInternalConnectors(IEnumerable<IConnector> connectors)
    {
        foreach (var instance in connectors)
        {
            try
            {
                // Built-in instances go through the same Add, so a built-in connector can collide
                // with a catalogued one; whichever of the two load calls ran first keeps the id.
                Add(_factory.CreateInternal(instance));
            }
            catch (Exception ex)
            {
                _logger.LogError("Failed to load built-in connector '{Type}': {Message}", instance.GetType().FullName, ex.Message);
            }
        }
    }

    private void Add(Connector connector)
    {
        lock (_lock)
        {
            // Ids differing only in case count as the same. For example "Docs" then "DOCS": the
            // second is rejected and disposed, so it never leaks.
            if (_connectors.Any(c => string.Equals(c.Id, connector.Id, StringComparison.CurrentCultureIgnoreCase)))
            {
                _logger.LogWarning("Connector '{Id}' is already loaded; the later one is ignored", connector.Id);
                connector.Dispose();
                return;
            }

            _logger.LogInformation("Connector '{Id}' ({Name}) added", connector.Id, connector.DisplayName);
            _connectors.Add(connector);
        }
    }

    public bool ContainsId(string connector_id)
    {
        lock (_lock)
        {
            // Uses the same comparison as Add, so ContainsId("docs") is true when "Docs" is
            // loaded.
            return _connectors.Any(c => string.Equals(c.Id, connector_id, StringComparison.CurrentCultureIgnoreCase));
        }
    }

    public IConnectorAdapter this[string connector_id]
    {
        get
        {
            lock (_lock)
            {
                // A missing id throws rather than returning null. Callers that may ask for an
                // unloaded connector should check ContainsId first.
                return _connectors.FirstOrDefault(c => string.Equals(c.Id, connector_id, StringComparison.CurrentCultureIgnoreCase))
                       ?? throw new KeyNotFoundException($"Connector '{connector_id}' is not loaded");
            }
        }
    }

    public IEnumerator<IConnectorAdapter> GetEnumerator()
    {
        lock (_lock)
        {
            // Enumerates a copy taken under the lock, so callers can iterate without holding it.
            // Connectors added meanwhile do not show up in a running enumeration and cannot break
            // it.
            return _connectors.Cast<IConnectorAdapter>().ToList().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    /// <summary>
    /// After Dispose the list is empty, so lookups throw KeyNotFoundException and enumeration
    /// yields nothing.
    /// </summary>
    public void Dispose()
    {
        lock (_lock)
        {
            foreach (var connector in _connectors)
            {
                connector.Dispose();
            }

            _connectors.Clear();
        }
    }
}
