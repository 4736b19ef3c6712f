/*
 * Wraps a plugin assembly file and derives what the host records about it. LoadFromFile loads the
 * file and builds the wrapper. GenerateManifest reads the file's size and version resource, then
 * finds the first concrete IConnection type. It creates and initialises one instance with stub
 * settings and a prefixed logger, records which handlers that instance exposes, and disconnects it
 * again. The manifest and .config paths are siblings of the assembly path with the extension
 * swapped.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using PriraTor.Integrations.Models;
using PriraTor.Integrations.Plugins.Models;
using PriraTor.Interfaces;
using PriraTor.Plugins.Manifest;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PluginConfiguration = PriraTor.Integrations.Plugins.Models.PluginConfiguration;
using PluginInfo = PriraTor.Integrations.Models.PluginInfo;
using PluginManifest = PriraTor.Integrations.Models.PluginManifest;

namespace PriraTor.Integrations.Plugins
{
    public class PluginAssembly
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Used both for reflection lookups and for creating instances by type name.
        /// </summary>
        private readonly Assembly _assembly;

        /// <summary>
        /// The file size, the version resource and the sibling .manifest.json and .config paths all
        /// come from this path.
        /// </summary>
        private readonly string _assemblyPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="PluginAssembly"/> class.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="assembly_path">Path of plugin managed assembly.</param>
        /// <param name="logger">The logger.</param>
        public PluginAssembly(Assembly assembly, string assembly_path, ILogger logger)
        {
            _logger = logger;
            _assembly = assembly;
            _assemblyPath = assembly_path;
        }

        /// <summary>
        /// Loads the assembly from file.
        /// </summary>
        /// <param name="assembly_path">Path of plugin managed assembly.</param>
        /// <param name="logger">The logging instance.</param>
        /// <returns>
        /// A new instance of <see cref="PluginAssembly"/>.
        /// </returns>
        public static PluginAssembly LoadFromFile(string assembly_path, ILogger logger)
        {
            // Create .Net plugin dll wrapper
            logger.LogInformation($"Loading plugin assembly '{assembly_path}'");
            var assembly = Assembly.LoadFrom(assembly_path);
            return new PluginAssembly(assembly, assembly_path, logger);
        }

        /// <summary>
        /// Gets the manifest file path.
        /// </summary>
        public string ManifestPath
        {
            get
            {
                // ChangeExtension replaces only the last extension, so plugins/Foo.dll becomes
                // plugins/Foo.manifest.json.
                return Path.ChangeExtension(_assemblyPath, ".manifest.json");
            }
        }

        public IConnection CreateInstance(string type_name)
        {
            _logger.LogInformation($"Creating instance of .Net plugin type '{type_name}'");
            // Assembly.CreateInstance yields null for an unknown type name, and the cast passes
            // that through as null; a type that does not implement IConnection raises
            // InvalidCastException.
            return (IConnection)_assembly.CreateInstance(type_name);
        }

        public void UnloadInstance(IConnection instance)
        {
            try
            {
                // This runs in GenerateManifest's finally block, so a Disconnect failure is logged
                // and swallowed rather than replacing the result or an exception already in
                // flight.
                instance.Disconnect(true);
            }
            catch (Exception ex)
            {
                _logger.QuietError(ex);
            }
        }

        public PluginManifest GenerateManifest()
        {
            var assembly_info = new FileInfo(_assemblyPath);
            var file_vi = FileVersionInfo.GetVersionInfo(_assemblyPath);
            // The simple assembly name serves as Id, as DisplayName and as the plugin's log
            // prefix.
            var plugin_id = _assembly.GetName().Name;
            var result = new PluginManifest()
            {
                FileSize = assembly_info.Length,
                AssemblyVersion = _assembly.GetName().Version.ToString(),
                FileVersion = file_vi.FileVersion,
                CompanyName = file_vi.CompanyName,
                LegalCopyright = file_vi.LegalCopyright,
                ProductName = file_vi.ProductName,
            };

            // Find the main assembly implementation
            _logger.LogInformation("Scanning assembly for plugin implementation");
            // Only the first concrete IConnection type in GetTypes order is used.
            var imp_type = FindImplementation();
            var instance = CreateInstance(imp_type);
            // Any setting the plugin reads during Initialise returns its default, and anything it
            // saves is dropped.
            ISystemSettings settings = new SystemSettingsStub();
            ILogging utils = new PluginLogger(plugin_id, _logger);

            // Initialise the plugin instance
            if (!instance.Initialise(ref settings, ref utils))
            {
                // Initialise must report success before any handler property is read.
                throw new Exception($"Plugin initialise failed. AssemmblyPath='{_assemblyPath}'");
            }

            // The finally block disconnects the instance even if reading a handler property
            // throws.
            try
            {
                // Get the valid capabilities
                result.Plugin = new PluginInfo()
                {
                    TypeName = imp_type.FullName ?? string.Empty,
                    Id = plugin_id,
                    DisplayName = plugin_id,
                    SupportsJobImport = instance.ImportHandler != null,
                    SupportsJobOutput = instance.OutputHandler != null,
                    SupportsKfiBrowse = instance.KFIHandler != null,
                    SupportsUpload = instance.UploadHandler != null,
                };
            }
            finally
            {
                // Unload plugin instance
                UnloadInstance(instance);
            }
            return result;
        }

        /// <summary>
        /// Reads plugins/Foo.config beside plugins/Foo.dll as JSON. It returns false with a null
        /// result when the file is absent or when opening or parsing it throws.
        /// </summary>
        public bool TryLoadConfigurationFile(out PluginConfiguration configuration_file)
        {
            try
            {
                var config_path = Path.ChangeExtension(_assemblyPath, ".config");
                if (File.Exists(config_path))
                {
                    _logger.LogInformation($"Reading configuration file '{config_path}'");
                    using (StreamReader stream = File.OpenText(config_path))
                    using (var reader = new JsonTextReader(stream))
                    {
                        var serializer = new JsonSerializer();
                        configuration_file = serializer.Deserialize<PluginConfiguration>(reader);
                        // Returning from inside the using blocks still disposes the JSON reader
                        // and the file stream.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Read and parse errors are logged rather than rethrown, and they fall through to
                // the false result.
                _logger.LogError(ex, ex.ToString());
            }

            configuration_file = null;
            return false;
        }

        private Type FindImplementation()
        {
            var interface_type = typeof(IConnection);
            var assembly_types = _assembly.GetTypes();
            foreach (var t in assembly_types)
            {
                // Does the type implement the main interface?
                var has_interface = t.GetInterfaces()
                    .Any(i => i.FullName == interface_type.FullName);

                // non abstract class that implements PriraTor.Interfaces.IConnection
                if (has_interface && !t.IsAbstract)
                {
                    // Matching on FullName instead of type identity also accepts an IConnection of
                    // the same name from another loaded assembly; interfaces that extend
                    // IConnection are abstract, so they are skipped.
                    return t;
                }
            }

            throw new Exception($"Plugin does not provide the mandatory IConnection interface. AssemblyPath={_assemblyPath}");
        }

        private IConnection CreateInstance(Type type)
        {
            _logger.LogInformation($"Creating instance of .Net plugin type '{type.FullName}'");
            // Activator.CreateInstance needs a public parameterless constructor and throws
            // MissingMethodException otherwise.
            return (IConnection)Activator.CreateInstance(type);
        }
    }
}
