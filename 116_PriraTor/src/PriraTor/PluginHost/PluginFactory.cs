using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using PriraTor.Interfaces;
using PriraTor.Plugins.Manifest;
using PriraTor.PluginHost.Shared.ApplicationServices;
using Microsoft.Extensions.Logging;

namespace PriraTor.PluginHost
{
    /// <summary>
    /// Encapsulates the full plugin lifecycle behind one supported creation path.
    /// </summary>
    /// <remarks>
    /// Creates a new instance of the <see cref="Plugin"/> class.
    /// </remarks>
    /// <param name="assembly_path">The assembly path.</param>
    internal sealed class PluginFactory(string assembly_path, ILogger logger)
    {
        private readonly string _assemblyPath = assembly_path;
        private readonly ILogger _logger = logger;
        private Plugin? _plugin;

        /// <summary>
        /// Creates an PriraTor plugin, loading it if necessary.
        /// </summary>
        public Plugin Create()
        {
            this.EnsureLoaded();
            return this._plugin;
        }

        /// <summary>
        /// Tells the compiler _plugin is not null after this returns, so Create can return it
        /// without a null check.
        /// </summary>
        [MemberNotNull(nameof(_plugin))]
        private void EnsureLoaded()
        {
            if (_plugin == null)
            {
                // The assembly file is read here only for the manifest; Plugin.Load reads it again
                // to create the instance.
                var manifest = PluginAssembly.LoadFromFile(_assemblyPath, _logger).GenerateManifest();

                _plugin = new Plugin(_assemblyPath, manifest.Plugin, _logger);
            }

            // A failed load keeps the Plugin object, so the next Create retries Load but does not
            // read the manifest again.
            if (!_plugin.IsLoaded && !_plugin.Load())
            {
                throw new Exception("Failed to load plugin");
            }
        }
    }
}
