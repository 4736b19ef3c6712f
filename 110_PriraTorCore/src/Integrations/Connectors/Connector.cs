// Joined from 222_PriraTorConnectorHost/src/Client/Connector.cs (the connector host's copy), in the namespace Core's callers
// name; as Core's connector adapter it also carries its licence, its documentation path, what its actions support,
// and a form for the connectors built into the application.
using System.Diagnostics;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Manifest;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Licensing;
using PriraTor.Connectors.Manifest.Client;
using IActionDescriptor = PriraTor.Connectors.Manifest.Client.IActionDescriptor;
using BasicContext = PriraTor.Connectors.Manifest.Client.BasicContext;
using ActionDescriptorRegistrar = PriraTor.Connectors.Manifest.Client.ActionDescriptorRegistrar;

namespace PriraTor.Core.Integrations.Connectors;

/// <summary>
/// Wraps one connector type from a loaded assembly: creates it, registers its actions, loads it,
/// and guards load, use, heartbeat and unload with one monitor plus a reader count.
/// </summary>
internal sealed class Connector : IConnectorAdapter, IDisposable
{
    private readonly ILogger _logger;
    private readonly ConnectorAssembly? _assembly;
    private readonly IConnectorServiceCollectionFactory _serviceCollectionFactory;

    /// <summary>
    /// Number of open operation contexts; unload and heartbeat wait until it drops to zero.
    /// </summary>
    private volatile int _readLockCount = 0;
    private volatile bool _isDisposed;

    public Connector(ConnectorAssembly assembly, ClientConnectorInfo connector_info, ConnectorLicenseInfo license_info, ILogger logger, IConnectorServiceCollectionFactory service_collection_factory)
        : this(connector_info, license_info, logger, service_collection_factory)
    {
        _assembly = assembly;
    }

    /// <summary>
    /// A connector built into the application: its instance is handed in, so no assembly is loaded.
    /// </summary>
    public Connector(IConnector instance, ClientConnectorInfo connector_info, ConnectorLicenseInfo license_info, ILogger logger, IConnectorServiceCollectionFactory service_collection_factory)
        : this(connector_info, license_info, logger, service_collection_factory)
    {
        ConnectorInstance = instance;
    }

    private Connector(ClientConnectorInfo connector_info, ConnectorLicenseInfo license_info, ILogger logger, IConnectorServiceCollectionFactory service_collection_factory)
    {
        _logger = logger;
        _serviceCollectionFactory = service_collection_factory;

        Id = connector_info.Id;
        DisplayName = connector_info.DisplayName;
        Description = connector_info.Description;
        DocumentationPath = connector_info.DocumentationPath;
        TypeName = connector_info.TypeName;
        ActionsCatalogue = connector_info.Actions.ToList();
        LicenseInfo = license_info;
    }

    public string DocumentationPath { get; }

    public ConnectorLicenseInfo LicenseInfo { get; }

    public bool SupportsImportDocument => HasAction(ClientActionTypes.JobImportDocument);
    public bool SupportsImportDocuments => HasAction(ClientActionTypes.JobBulkImportDocuments);
    public bool SupportsOutputDocument => HasAction(ClientActionTypes.JobOutputDocument);
    public bool SupportsKfiBrowsing => HasAction(ClientActionTypes.KfiBrowse);
    public bool SupportsValidation => HasAction(ClientActionTypes.KfiValidation);
    public bool SupportsUploadDocument => HasAction(ClientActionTypes.UploadDocument);
    public bool SupportsRoutingImport => HasAction(ClientActionTypes.RoutingBulkImportDocuments);
    public bool SupportsRoutingOutput => HasAction(ClientActionTypes.RoutingOutputDocument);
    public bool SupportsTableQuery => HasAction(ClientActionTypes.TableQuery);
    public bool SupportsDataSourceLookup => HasAction(ClientActionTypes.DataSourceLookup);

    private bool HasAction(ClientActionTypes action_type) => ActionsCatalogue.Any(a => a.ActionType == action_type);

    public string Id { get; }

    public string DisplayName { get; }

    public string Description { get; }

    public string TypeName { get; }

    public IReadOnlyList<IClientActionInfo> ActionsCatalogue { get; }

    public bool IsLoaded { get; private set; }

    public ILogger GetLogger()
    {
        return new ConnectorLogger(Id, _logger);
    }

    #region Connector

    internal IConnector? ConnectorInstance
    {
        get;
        private set;
    }

    #endregion

    #region Operation

    internal IReadOnlyList<IActionDescriptor>? ActionDescriptors
    {
        get;
        private set;
    }

    public ServiceProvider? ServiceProvider
    {
        get;
        private set;
    }

    private BasicContext CreateBasicContext()
    {
        return new BasicContext(GetLogger());
    }

    #endregion

    #region Lifecycles

    public bool EnsureLoaded()
    {
        ThrowIfDisposed();

        #region Write Lock

        // A failed wait ends in the TimeoutException below rather than a false result.
        if (Monitor.TryEnter(_syncObject, LOAD_TIMEOUT))

        #endregion
        {
            try
            {
                if (IsLoaded == false)
                {
                    try
                    {
                        // The instance is kept across failed loads and unloads, so a later load
                        // reuses it instead of creating a new one.
                        if (ConnectorInstance == null)
                        {
                            // May throw

                            ConnectorInstance = _assembly!.CreateInstance<IConnector>(TypeName);
                        }

                        var basic_context = CreateBasicContext();

                        _logger.LogDebug("Registering connector actions");

                        var connector_actions = new ActionDescriptorRegistrar();
                        ConnectorInstance.RegisterActions(basic_context, connector_actions);
                        ActionDescriptors = connector_actions.Items;

                        var connector_logger = GetLogger();
                        var services = _serviceCollectionFactory.Create(Id, connector_logger);

                        _logger.LogDebug($"Calling Load() on connector");
                        var result = ConnectorInstance.Load(basic_context, services);
                        // The service provider is built only after a successful Load, so services
                        // registered by the connector are included.
                        if (result == ActionResult.Success)
                        {
                            ServiceProvider = services.BuildServiceProvider();

                            IsLoaded = true;
                        }
                        else
                        {
                            IsLoaded = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and swallowed; the caller sees false from
                        // IsLoaded.
                        _logger.LogError("{ex}", ex);
                    }
                }

                return IsLoaded;
            }
            finally
            {
                Monitor.Exit(_syncObject);
            }
        }

        throw new TimeoutException($"Acquire write lock has timed-out. ConnectorId={Id}");
    }

    /// <summary>
    /// Tries to return an Operation Context. If successful the caller MUST dispose of the operation context when the read period has finished.
    /// </summary>
    /// <exception cref="TimeoutException"></exception>
    public IOperationContext GetOperationContext()
    {
        ThrowIfDisposed();

        #region Read Lock

        if (Monitor.TryEnter(_syncObject, READ_TIMEOUT))

        #endregion
        {
            try
            {
                // The monitor is re-entrant, so EnsureLoaded can take it again on this thread.
                if (EnsureLoaded() == false)
                {
                    throw new Exception($"Load connector failed. ConnectorId={Id}");
                }

                // Counted while the monitor is held so no unload can slip in between the load
                // check and the count.
                Interlocked.Increment(ref _readLockCount);
            }
            finally
            {
                Monitor.Exit(_syncObject);
            }

            // The context is created outside the lock; disposing it is expected to call
            // DecrementReadLockCount.
            return new OperationContext(this);
        }

        throw new TimeoutException($"Acquire read lock has timed-out. ConnectorId={Id}");
    }

    internal void DecrementReadLockCount()
    {
        Interlocked.Decrement(ref _readLockCount);
    }

    public bool Unload()
    {
        return WaitForNoReadersAndRunWithLock(() =>
        {
            if (IsLoaded)
            {
                if (ConnectorInstance != null)
                {
                    var basic_context = CreateBasicContext();

                    // If the connector reports failure, it stays loaded and the service provider
                    // is kept.
                    if (ConnectorInstance.Unload(basic_context) == ActionResult.Success)
                    {
                        ServiceProvider?.Dispose();
                        ServiceProvider = null;

                        IsLoaded = false;
                    }
                }
                else
                {
                    ServiceProvider?.Dispose();
                    ServiceProvider = null;

                    IsLoaded = false;
                }
            }

            // True when the connector ends up unloaded, including when it was never loaded.
            return !IsLoaded;
        },
        UNLOAD_TIMEOUT);
    }

    public bool SendHeartbeat()
    {
        ThrowIfDisposed();

        return WaitForNoReadersAndRunWithLock(() =>
        {
            if (IsLoaded)
            {
                try
                {
                    var basic_context = CreateBasicContext();

                    _logger.LogInformation($"Sending heartbeat to connector '{Id}'");
                    // A null instance or any non-success result counts as a failed heartbeat.
                    return ConnectorInstance?.Heartbeat(basic_context) == ActionResult.Success;
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
            }

            return false;
        },
        HEARTBEAT_TIMEOUT);
    }

    #endregion

    #region Lock helper methods

    /// <summary>
    /// Polls every 50 ms until the monitor is free and no readers remain, then runs func while
    /// holding it; throws TimeoutException when the time runs out.
    /// </summary>
    private TResult WaitForNoReadersAndRunWithLock<TResult>(Func<TResult> func, TimeSpan timeout)
    {
        var stop_watch = new Stopwatch();
        stop_watch.Start();

        while (stop_watch.Elapsed < timeout)
        {
            // TryEnter without a timeout returns at once so the elapsed time check keeps control.
            if (Monitor.TryEnter(_syncObject))
            {
                try
                {
                    if (_readLockCount == 0)
                    {
                        return func();
                    }
                }
                finally
                {
                    Monitor.Exit(_syncObject);
                }
            }

            Thread.Sleep(50);
        }

        throw new TimeoutException($"Acquire write lock has timed-out. ConnectorId={Id}");
    }

    #endregion

    #region IDisposable

    public bool IsDisposed { get { return _isDisposed; } }

    private void ThrowIfDisposed()
    {
        if (_isDisposed)
        {
            throw new ObjectDisposedException(nameof(Connector));
        }
    }

    private void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                try
                {
                    try
                    {
                        // Unload may time out while readers are open; the error is logged and
                        // disposal goes on.
                        Unload();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                    }

                    if (ConnectorInstance is IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("{ex}", ex);
                }
                finally
                {
                    // Cleared even when disposing the instance fails, so no later call can reach
                    // it.
                    ConnectorInstance = null;
                    ActionDescriptors = null;
                }
            }

            // Set only after cleanup, so calls made during Unload still pass ThrowIfDisposed.
            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }

    #endregion

    #region SyncObject

    private readonly object _syncObject = new();

    private readonly TimeSpan LOAD_TIMEOUT = TimeSpan.FromMinutes(2);
    private readonly TimeSpan UNLOAD_TIMEOUT = TimeSpan.FromMinutes(2);
    private readonly TimeSpan HEARTBEAT_TIMEOUT = TimeSpan.FromSeconds(60);
    private readonly TimeSpan READ_TIMEOUT = TimeSpan.FromSeconds(30);

    #endregion
}
