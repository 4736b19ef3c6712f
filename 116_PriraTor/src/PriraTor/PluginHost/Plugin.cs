/*
 * Wraps one plugin type from an assembly file. Load creates the instance through PluginAssembly,
 * initialises it with two proxy objects and caches the handler interfaces it exposes.
 * AttachContext and DetachContext later change only where the proxies forward to, so settings and
 * logging calls can be rerouted without initialising the plugin again. Unload releases the
 * instance through the same PluginAssembly. Dispose unloads, disposes the instance when it is
 * IDisposable and clears every interface reference, and after that Load throws
 * ObjectDisposedException.
 */
using System;
using PriraTor.Interfaces;
using PriraTor.Plugins.Manifest;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// A loaded plugin instance and its handler interfaces.
    /// </summary>
    public sealed class Plugin : IDisposable
    {
        private readonly ILogger _logger;
        /// <summary>
        /// Null until the first Load that has to create the instance; Unload goes through it, so
        /// with no assembly the unload call is skipped.
        /// </summary>
        private PluginAssembly? _pluginAssembly;
        /// <summary>
        /// Marked volatile so that a disposed flag set on one thread is seen by Load or IsDisposed
        /// on another.
        /// </summary>
        private volatile bool _isDisposed;

        public string Id { get; }

        public string DisplayName { get; }

        public string AssemblyPath { get; }

        public string TypeName { get; }

        /// <summary>
        /// True only between a Load whose Initialise returned true and the next Unload.
        /// </summary>
        public bool IsLoaded { get; private set; }

        public IConnection? ConnectionInterface { get; private set; }

        public IImport? ImportInterface { get; private set; }

        public IOutput? OutputInterface { get; private set; }

        public IKFI? KfiInterface { get; private set; }

        public IUpload? UploadInterface { get; private set; }

        /// <summary>
        /// Attached by the constructor and again by DetachContext; built from the plugin Id and the
        /// logger.
        /// </summary>
        private DefaultPluginContext DefaultContext { get; }

        /// <summary>
        /// Handed to the plugin as its ISystemSettings; its Target decides where each call actually
        /// goes.
        /// </summary>
        private SystemSettingsProxy SettingsProxy { get; }

        private LoggingProxy LoggingProxy { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="Plugin"/> class and attaches the default context.
        /// </summary>
        public Plugin(string assembly_path, PluginInfo plugin_info, ILogger logger)
        {
            _logger = logger;
            this.Id = plugin_info.Id;
            this.DisplayName = plugin_info.DisplayName;
            this.AssemblyPath = assembly_path;
            this.TypeName = plugin_info.TypeName;
            // The proxies must exist before AttachContext, which writes their Target, so a newly
            // built Plugin never holds a proxy without a target.
            this.DefaultContext = new DefaultPluginContext(this.Id, _logger);
            this.SettingsProxy = new SystemSettingsProxy();
            this.LoggingProxy = new LoggingProxy();
            this.AttachContext(this.DefaultContext);
        }

        /// <summary>
        /// Creates and initialises the plugin instance if it is not loaded yet.
        /// </summary>
        public bool Load()
        {
            this.ThrowIfDisposed();

            if (!this.IsLoaded)
            {
                try
                {
                    // Unload keeps the instance, so a later Load skips loading the assembly and
                    // initialises the same object again.
                    if (this.ConnectionInterface == null)
                    {
                        _pluginAssembly = PluginAssembly.LoadFromFile(this.AssemblyPath, _logger);
                        this.ConnectionInterface = _pluginAssembly.CreateInstance(this.TypeName);
                    }

                    // Locals are needed because Initialise takes ref arguments; anything the
                    // plugin writes back into them is dropped, and the proxies stay in place.
                    ISystemSettings settings = this.SettingsProxy;
                    ILogging logging = this.LoggingProxy;

                    // A false result leaves IsLoaded false and the interfaces unchanged, so Load
                    // can be tried again.
                    if (!this.ConnectionInterface.Initialise(ref settings, ref logging))
                    {
                        return false;
                    }

                    // Handler properties are read once, after initialisation succeeds, and kept
                    // until Dispose.
                    this.ImportInterface = this.ConnectionInterface.ImportHandler;
                    this.OutputInterface = this.ConnectionInterface.OutputHandler;
                    this.KfiInterface = this.ConnectionInterface.KFIHandler;
                    this.UploadInterface = this.ConnectionInterface.UploadHandler;
                    this.IsLoaded = true;
                }
                catch (Exception ex)
                {
                    // Any failure in loading, creating or initialising is logged instead of
                    // thrown, so the caller sees only false from the return below.
                    _logger.LogError("{ex}", ex);
                }
            }

            return this.IsLoaded;
        }

        /// <summary>
        /// Routes the plugin's settings and logging to the given context.
        /// </summary>
        public void AttachContext(IPluginContext context)
        {
            // Throws when the context has no settings or no logging; the settings target is
            // assigned before the logging check runs.
            this.SettingsProxy.Target = context.SystemSettings ?? throw new InvalidOperationException();
            this.LoggingProxy.Target = context.Logging ?? throw new InvalidOperationException();
        }

        /// <summary>
        /// Reverts to the default context.
        /// </summary>
        public void DetachContext()
        {
            this.AttachContext(this.DefaultContext);
        }

        /// <summary>
        /// Returns true when nothing was loaded, and false only if unloading threw;
        /// ConnectionInterface stays set afterwards.
        /// </summary>
        public bool Unload()
        {
            try
            {
                if (this.IsLoaded)
                {
                    _pluginAssembly?.UnloadInstance(this.ConnectionInterface);
                    this.IsLoaded = false;
                }

                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        public bool IsDisposed => _isDisposed;

        private void ThrowIfDisposed()
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("Plugin");
            }
        }

        /// <summary>
        /// Only the first call does any work; later calls return at once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    try
                    {
                        // Unload runs before disposal so that the assembly releases the instance
                        // first; errors from either step are logged, and the finally block still
                        // clears the references.
                        this.Unload();
                        (this.ConnectionInterface as IDisposable)?.Dispose();
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError("{ex}", ex);
                    }
                    finally
                    {
                        this.ConnectionInterface = null;
                        this.ImportInterface = null;
                        this.OutputInterface = null;
                        this.KfiInterface = null;
                        this.UploadInterface = null;
                    }
                }

                // Set even when disposing is false, so ThrowIfDisposed still sees it.
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
