/*
 * Wraps one connector assembly and manages its life cycle. The constructor copies catalogue
 * metadata without loading any code. EnsureLoaded loads the assembly into its own load context,
 * creates the connector instance, collects its action registrations and builds an Autofac
 * container from the services the connector adds. State changes happen under a single monitor on
 * _syncObject. GetOperationContext loads on demand and raises a reader count, and Unload and
 * SendHeartbeat run only once that count is zero. Dispose unloads, disposes the instance and makes
 * EnsureLoaded, GetOperationContext and SendHeartbeat throw from then on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Autofac;
using Autofac.Builder;
using Autofac.Extensions.DependencyInjection;
using PriraTor.WebApps.Connectors.Models;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Service.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors
{
    public class Connector : IDisposable
    {
        private readonly ILogger _logger;
        private readonly ConnectorContainerBuilderFactory _containerBuilderFactory;
        private readonly ConnectorLoadContext _loadContext;
        /// <summary>
        /// Number of operation contexts handed out and not yet released; Unload and SendHeartbeat
        /// wait for it to reach zero.
        /// </summary>
        private volatile int _readLockCount;
        private volatile bool _isDisposed;
        /// <summary>
        /// Loading waits up to 2 minutes for the monitor. Unload and heartbeat poll for up to 2
        /// minutes and 60 seconds respectively, and GetOperationContext waits up to 30 seconds.
        /// </summary>
        private readonly TimeSpan _loadTimeout = TimeSpan.FromMinutes(2);
        private readonly TimeSpan _unloadTimeout = TimeSpan.FromMinutes(2);
        private readonly TimeSpan _heartbeatTimeout = TimeSpan.FromSeconds(60);
        private readonly TimeSpan _readTimeout = TimeSpan.FromSeconds(30);
        private readonly object _syncObject = new object();

        internal Connector(AssemblyInfo assemblyInfo, ConnectorInfo connectorInfo, ConnectorContainerBuilderFactory containerBuilderFactory, ILogger logger)
        {
            _logger = logger;
            _containerBuilderFactory = containerBuilderFactory;
            // This context lives as long as the connector, unlike the one the catalogue builder
            // unloads right after reading.
            this._loadContext = new ConnectorLoadContext(assemblyInfo.FilePath, false);

            Id = connectorInfo.Id;

            DisplayName = connectorInfo.DisplayName;
            Description = connectorInfo.Description;

            Version = new Version(assemblyInfo.AssemblyVersion);
            AssemblyPath = assemblyInfo.FilePath;
            TypeName = connectorInfo.TypeName;
            CreatedByOi = IntegrationLicenseUtil.IsDevelopedByFenbeVo(AssemblyPath);

            // The action list is copied, so later changes to connectorInfo.Actions do not affect
            // it.
            ActionsCatalogue = connectorInfo.Actions.ToList();

            IsLicensed = true;

            SupportsBrowse = ActionsCatalogue.SupportsActionType(ActionTypes.BrowseNodes);
            SupportsDownload = ActionsCatalogue.SupportsActionType(ActionTypes.DownloadDocument);
            SupportsLookup = ActionsCatalogue.SupportsActionType(ActionTypes.LookupValues);
            SupportsSearch = ActionsCatalogue.SupportsActionType(ActionTypes.SearchNodes);
            SupportsUpload = ActionsCatalogue.SupportsActionType(ActionTypes.UploadDocument);
            SupportsValidation = ActionsCatalogue.SupportsActionType(ActionTypes.Validation);
            SupportsTableQuery = ActionsCatalogue.SupportsActionType(ActionTypes.TableQuery);

            // SupportsAny is false only when the catalogue lists none of the seven action types.
            SupportsAny = SupportsBrowse || SupportsDownload || SupportsLookup || SupportsSearch || SupportsUpload || SupportsValidation || SupportsTableQuery;
        }

        public string Id { get; }

        public Version Version { get; }

        public string DisplayName { get; }

        public string Description { get; }

        public string AssemblyPath { get; }

        public string TypeName { get; }

        public bool CreatedByOi { get; }

        public IReadOnlyList<ActionInfo> ActionsCatalogue { get; }
        public bool IsLoaded { get; private set; }

        public bool IsLicensed { get; }
        public bool SupportsAny { get; }

        public bool SupportsBrowse { get; }
        public bool SupportsDownload { get; }
        public bool SupportsLookup { get; }
        public bool SupportsSearch { get; }
        public bool SupportsUpload { get; }
        public bool SupportsValidation { get; }
        public bool SupportsTableQuery { get; }

        public ConnectorLogger GetLogger()
        {
            return new ConnectorLogger(this.Id, _logger);
        }

        /// <summary>
        /// Unlike GetLogger, which wraps the logger given to the constructor, this wraps a new
        /// logger from the supplied factory; both pass the connector Id along.
        /// </summary>
        public ConnectorLogger CreateLogger(ILoggerFactory loggerFactory)
        {
            var logger = loggerFactory.CreateLogger<Connector>();
            return new ConnectorLogger(this.Id, logger);
        }

        internal IConnector ConnectorInstance { get; private set; }

        internal IReadOnlyList<IActionDescriptor> ActionDescriptors { get; private set; }

        internal IContainer Container { get; private set; }

        private BasicContext CreateBasicContext()
        {
            return new BasicContext(this.GetLogger());
        }

        /// <summary>
        /// Returns true once loaded, and each call retries while the connector is not loaded. An
        /// existing connector instance is reused, so after Unload only registration, Load and the
        /// container build run again.
        /// </summary>
        public bool EnsureLoaded()
        {
            ThrowIfDisposed();

            if (Monitor.TryEnter(_syncObject, _loadTimeout))
            {
                try
                {
                    if (!this.IsLoaded)
                    {
                        try
                        {
                            if (this.ConnectorInstance == null)
                            {
                                var connectorAssembly = ConnectorAssembly.LoadFromFile(_logger, _loadContext, this.AssemblyPath);
                                this.ConnectorInstance = connectorAssembly.CreateInstance<IConnector>(this.TypeName);
                            }

                            // Register actions
                            var context = this.CreateBasicContext();

                            _logger.LogDebug("Registering connector actions");
                            var actionDescriptorRegistrar = new ActionDescriptorRegistrar();
                            // Actions are registered before Load, and ActionDescriptors is
                            // replaced even if Load later returns false.
                            this.ConnectorInstance.RegisterActions(context, actionDescriptorRegistrar);
                            this.ActionDescriptors = actionDescriptorRegistrar.Items;

                            // Add services
                            var services = new ServiceCollection();

                            _logger.LogDebug("Calling Load() on connector");
                            // The connector fills the service collection; only a true result
                            // builds a container and marks the connector as loaded.
                            if (this.ConnectorInstance.Load(context, services))
                            {
                                var containerBuilder = _containerBuilderFactory.Create();
                                containerBuilder.Populate(services);

                                // Autofac does not start startable components at build time here
                                // and leaves out its default modules.
                                this.Container = containerBuilder.Build(ContainerBuildOptions.IgnoreStartableComponents | ContainerBuildOptions.ExcludeDefaultModules);
                                this.IsLoaded = true;
                            }
                            else
                            {
                                this.IsLoaded = false;
                            }
                        }
                        catch (Exception e)
                        {
                            // Exceptions during load are logged and swallowed, so the caller sees
                            // false rather than the exception.
                            _logger.LogError(e, e.ToString());
                        }
                    }

                    return this.IsLoaded;
                }
                finally
                {
                    Monitor.Exit(_syncObject);
                }
            }
            else
            {
                throw new TimeoutException($"Acquire write lock has timed-out. ConnectorId={this.Id}");
            }
        }

        public IOperationContext GetOperationContext()
        {
            ThrowIfDisposed();

            if (Monitor.TryEnter(_syncObject, _readTimeout))
            {
                try
                {
                    // EnsureLoaded takes the same monitor again, and Monitor is re-entrant for the
                    // owning thread, so this does not block.
                    if (!this.EnsureLoaded())
                    {
                        throw new Exception($"Load connector failed. ConnectorId={this.Id}");
                    }

                    // The increment happens while the monitor is held, so Unload cannot slip in
                    // between the load check and the count change.
                    Interlocked.Increment(ref _readLockCount);
                }
                finally
                {
                    Monitor.Exit(_syncObject);
                }

                return new OperationContext(this);
            }
            else
            {
                throw new TimeoutException($"Acquire read lock has timed-out. ConnectorId={this.Id}");
            }
        }

        /// <summary>
        /// Counterpart of the increment in GetOperationContext; until it runs once for each
        /// context, Unload and SendHeartbeat keep waiting.
        /// </summary>
        internal void DecrementReadLockCount()
        {
            Interlocked.Decrement(ref _readLockCount);
        }

        public bool Unload()
        {
            return this.WaitForNoReadersAndRunWithLock(() =>
            {
                if (this.IsLoaded)
                {
                    if (this.ConnectorInstance != null)
                    {
                        var context = this.CreateBasicContext();

                        // If the connector refuses to unload, the container stays alive and
                        // IsLoaded remains true, so the call returns false.
                        if (this.ConnectorInstance.Unload(context))
                        {
                            // NOTE: Disposing the container destroys all component instances resolved by the connector
                            this.Container?.Dispose();
                            this.Container = null;

                            this.IsLoaded = false;
                        }
                    }
                    else
                    {
                        // With no instance there is nothing to notify, so only the container is
                        // released.
                        this.Container?.Dispose();
                        this.Container = null;

                        this.IsLoaded = false;
                    }
                }

                // Also true when the connector was never loaded.
                return !this.IsLoaded;
            },
            _unloadTimeout);
        }

        public bool SendHeartbeat(IContext context)
        {
            ThrowIfDisposed();

            return this.WaitForNoReadersAndRunWithLock(() =>
            {
                if (this.IsLoaded)
                {
                    try
                    {
                        _logger.LogInformation($"Sending heartbeat to connector '{this.Id}'");
                        // A missing instance counts as a healthy heartbeat; a connector that is
                        // not loaded, or a thrown exception, yields false.
                        return this.ConnectorInstance?.Heartbeat(context) ?? true;
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, e.ToString());
                    }
                }

                return false;
            },
            _heartbeatTimeout);
        }

        /// <summary>
        /// Polls rather than blocks. Each attempt tries the monitor without waiting and runs func
        /// only if no reader is active; otherwise it sleeps 50 ms. With a 2-minute timeout that is
        /// roughly 2400 attempts before the TimeoutException.
        /// </summary>
        private TResult WaitForNoReadersAndRunWithLock<TResult>(Func<TResult> func, TimeSpan timeout)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();

            while (stopwatch.Elapsed < timeout)
            {
                if (Monitor.TryEnter(_syncObject))
                {
                    try
                    {
                        if (_readLockCount == 0)
                        {
                            // func runs while the monitor is held, so it must not wait on other
                            // threads that need this lock.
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

            throw new TimeoutException($"Acquire write lock has timed-out. ConnectorId={this.Id}");
        }

        public bool IsDisposed => _isDisposed;

        private void ThrowIfDisposed()
        {
            if (_isDisposed) { throw new ObjectDisposedException(this.GetType().FullName); }
        }

        /// <summary>
        /// Dispose(false) only marks the object as disposed; the unload and the instance disposal
        /// run only for an explicit Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    try
                    {
                        try
                        {
                            // Unload can throw TimeoutException while readers remain; the
                            // exception is logged and disposal continues.
                            this.Unload();
                        }
                        catch (Exception e)
                        {
                            this._logger.LogError(e, e.ToString());
                        }

                        (this.ConnectorInstance as IDisposable)?.Dispose();
                    }
                    catch (Exception e)
                    {
                        this._logger.LogError(e, e.ToString());
                    }

                    // These references are cleared even when the unload or the disposal failed.
                    this.ConnectorInstance = null;
                    this.ActionDescriptors = null;
                }

                // The object is marked as disposed even if unloading failed, so a second Dispose
                // does nothing.
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
