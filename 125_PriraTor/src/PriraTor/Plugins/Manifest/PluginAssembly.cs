/*
 * Builds a PluginManifest for a plugin assembly. Size and version resources come from the file on
 * disk, and capability flags come from creating and initialising the first concrete IConnection
 * type. GenerateManifest drives the path through FindImplementation, CreateInstance, the plugin's
 * Initialise with a SystemSettingsStub and a PluginLogger, then UnloadInstance. The assembly, path
 * and logger are fixed at construction.
 */
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.Versioning;
using PriraTor.Interfaces;

namespace PriraTor.Plugins.Manifest
{
    internal static class ILogExtensions
    {
        /// <summary>
        /// Logs at Debug only, so an error the caller swallows is still visible when debug logging
        /// is on.
        /// </summary>
        public static void QuietError(this ILogger logger, Exception ex) => logger.LogDebug(ex, $"(suppressed error) {ex.Message}");
    }

    public class PluginAssembly
    {
        public PluginAssembly(Assembly assembly, string assembly_path, ILogger logger)
        {
            _logger = logger;
            _assembly = assembly;
            _assemblyPath = assembly_path;
        }

        public static PluginAssembly LoadFromFile(string assembly_path, ILogger logger)
        {
            logger.LogInformation($"Loading plugin assembly '{assembly_path}'");
            Assembly assembly = Assembly.LoadFrom(assembly_path);
            return new PluginAssembly(assembly, assembly_path, logger);
        }

        public string AssemblyVersion => _assembly.GetName().Version!.ToString();

        public PluginManifest GenerateManifest()
        {
            FileInfo assembly_info = new FileInfo(_assemblyPath);
            FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(_assemblyPath);

            // The simple assembly name serves as plugin id, display name and log prefix; a
            // nameless assembly gives an empty id.
            string id = _assembly.GetName().Name ?? string.Empty;

            PluginManifest manifest = new PluginManifest
            {
                FileSize = assembly_info.Length,
                AssemblyVersion = _assembly.GetName().Version!.ToString(),
                FileVersion = fileVersion.FileVersion ?? string.Empty,
                CompanyName = fileVersion.CompanyName ?? string.Empty,
                LegalCopyright = fileVersion.LegalCopyright ?? string.Empty,
                ProductName = fileVersion.ProductName ?? string.Empty,
                TargetFramework = GetTargetFrameworkOrNull(),

            };

            _logger.LogInformation($"Scanning assembly for plugin implementation");

            Type implementation_type = FindImplementation();
            IConnection plugin = CreateInstance(implementation_type);

            // Initialise takes both by ref, hence locals. With the stub, the plugin reads only its
            // own defaults and nothing it saves is kept.
            ISystemSettings settings = new SystemSettingsStub();
            ILogging plugin_logger = new PluginLogger(id, _logger);
            // The try/finally starts after this check, so Disconnect runs only on an instance
            // whose Initialise returned true.
            if (!plugin.Initialise(ref settings, ref plugin_logger))
            {
                throw new Exception("Plugin initialise failed. AssemmblyPath='" + _assemblyPath + "'");
            }

            try
            {
                // Each flag records whether that handler property is non-null after Initialise, so
                // these reads must stay after that call.
                manifest.Plugin = new PluginInfo()
                {
                    TypeName = implementation_type.FullName ?? string.Empty,
                    Id = id,
                    DisplayName = id,
                    SupportsJobImport = plugin.ImportHandler != null,
                    SupportsJobOutput = plugin.OutputHandler != null,
                    SupportsKfiBrowse = plugin.KFIHandler != null,
                    SupportsUpload = plugin.UploadHandler != null,
                };
            }
            finally
            {
                // UnloadInstance swallows its own errors, so a failing Disconnect never replaces
                // an exception thrown while reading handlers.
                UnloadInstance(plugin);
            }

            return manifest;
        }

        /// <summary>
        /// Returns the first non-abstract type in GetTypes order that implements IConnection,
        /// matched by full name rather than Type identity. An interface extending IConnection is
        /// abstract and so is skipped.
        /// </summary>
        private Type FindImplementation()
        {
            Type interface_type = typeof(IConnection);
            foreach (Type type in _assembly.GetTypes())
            {
                if (type.GetInterfaces().Any(i => i.FullName == interface_type.FullName))
                {
                    if (type.IsAbstract == false) // class must not be abstract
                    {
                        return type;
                    }
                }
            }

            throw new Exception("Plugin does not provide the mandatory IConnection interface. AssemblyPath=" + _assemblyPath);
        }

        private IConnection CreateInstance(Type type)
        {
            _logger.LogInformation($"Creating instance of .Net plugin type '{type.FullName}'");
            return (IConnection)Activator.CreateInstance(type)!;
        }

        /// <summary>
        /// Takes a full type name such as PluginInfo.TypeName. Assembly.CreateInstance returns null
        /// for an unknown name, and the caller then receives null.
        /// </summary>
        public IConnection CreateInstance(string type_name)
        {
            _logger.LogInformation($"Creating instance of .Net plugin type '{type_name}'");
            return (IConnection)_assembly.CreateInstance(type_name)!;
        }

        public void UnloadInstance(IConnection instance)
        {
            // Unload specific resources if required.
            try
            {
                instance.Disconnect(true); // Unload
            }
            catch (Exception ex)
            {
                _logger.QuietError(ex);
            }
        }

        /// <summary>
        /// Returns null when the assembly has no TargetFrameworkAttribute.
        /// </summary>
        public string? GetTargetFrameworkOrNull()
        {
            TargetFrameworkAttribute? framework_attribute = _assembly.GetCustomAttributes().OfType<TargetFrameworkAttribute>().FirstOrDefault();
            return framework_attribute?.FrameworkName;
        }

        private readonly ILogger _logger;
        private readonly Assembly _assembly;
        private readonly string _assemblyPath;
    }
}
