/*
 * Wraps one connector assembly file on disk, loading it lazily when first needed and reading its
 * metadata, connector types and side-by-side configuration. GenerateManifest combines file version
 * data with reflection: it finds non-abstract types that implement the client or service
 * IConnector interface, creates each by name, lets it register its actions, and copies the results
 * into a ConnectorManifest. A failure for a single connector is logged and that connector is left
 * out, so the manifest can list fewer connectors than the assembly holds. The manifest and
 * configuration paths are derived from the assembly path by swapping its extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Versioning;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Manifest.Service;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Manifest;

public class ConnectorAssembly
{
    private readonly ILogger _logger;
    /// <summary>
    /// Loading is deferred until a member needs the assembly; the Lazy runs LoadFromFile once and
    /// later reads reuse its result.
    /// </summary>
    private readonly Lazy<Assembly> _assembly;
    private readonly string _assemblyPath;

    public ConnectorAssembly(string assembly_path, ILogger logger)
    {
        _assemblyPath = assembly_path;
        _assembly = new Lazy<Assembly>(() =>
        {
            return LoadFromFile(assembly_path, logger);
        });
        _logger = logger;
    }

    private static Assembly LoadFromFile(string assembly_path, ILogger logger)
    {
        logger.LogInformation($"Loading connector assembly '{assembly_path}'");

        return Assembly.LoadFrom(assembly_path);
    }

    /// <summary>
    /// Replaces only the last extension, so 'plugins/Foo.dll' becomes 'plugins/Foo.manifest.json';
    /// nothing checks that the file exists.
    /// </summary>
    public string ManifestPath => Path.ChangeExtension(_assemblyPath, ".manifest.json");

    private System.Diagnostics.FileVersionInfo GetFileVersionInfo()
    {
        return System.Diagnostics.FileVersionInfo.GetVersionInfo(_assemblyPath);
    }

    /// <summary>
    /// Runs lazily as an iterator, so GetTypes and any load error happen during enumeration, not at
    /// the call. Interfaces are matched by full name rather than by type identity, and abstract
    /// types, including interfaces themselves, are excluded.
    /// </summary>
    IEnumerable<Type> FindImplementationsOf<TInterface>()
    {
        var interface_type = typeof(TInterface);

        // Types whose base or interfaces can't be loaded here (a Windows Forms window where the
        // desktop runtime is absent) are skipped; the connector types around them still load.
        Type[] types;
        try
        {
            types = _assembly.Value.GetTypes();
        }
        catch (ReflectionTypeLoadException ex)
        {
            types = ex.Types.Where(type => type is not null).ToArray()!;
        }

        foreach (var type in types)
        {
            if (type.GetInterfaces().Any(i => i.FullName == interface_type.FullName) && !type.IsAbstract)
            {
                yield return type;
            }
        }
    }
    /// <summary>
    /// Assembly.CreateInstance needs a public parameterless constructor and returns null when no
    /// type has that name; that null becomes an exception here, while a type that does not
    /// implement TInterface fails at the cast.
    /// </summary>
    public TInterface CreateInstance<TInterface>(string type_name)
    {
        _logger.LogInformation($"Creating instance of connector type '{type_name}'");

        var instance = (TInterface?)_assembly.Value.CreateInstance(type_name);
        
        if (instance == null)
            throw new Exception($"Could not create instance of connector type '{type_name}'");

        return instance;
    }

    private TInterface CreateInstance<TInterface>(Type type)
    {
        _logger.LogInformation($"Creating instance of connector type '{type.FullName}'");

        var instance = (TInterface?)Activator.CreateInstance(type);
        
        if (instance == null)
            throw new Exception($"Could not create instance of connector type '{type.FullName}'");

        return instance;
    }
    /// <summary>
    /// Loads the assembly if it is not loaded yet. AssemblyVersion stays null when the assembly
    /// name carries no version.
    /// </summary>
    public ConnectorManifest GenerateManifest()
    {
        var file_info = new FileInfo(_assemblyPath);
        var version_info = GetFileVersionInfo();

        
        var manifest = new ConnectorManifest
        {
            FileSize = file_info.Length,
            AssemblyVersion = _assembly.Value.GetName().Version?.ToString(),
            FileVersion = version_info.FileVersion,
            CompanyName = version_info.CompanyName,
            LegalCopyright = version_info.LegalCopyright,
            ProductName = version_info.ProductName,
            TargetFramework = GetTargetFrameworkOrNull()
        };

        // Find client connectors:

        _logger.LogInformation("Scanning assembly for client connector implementations");

        foreach (var type in FindImplementationsOf<IConnector>())
        {
            // Each connector is created and queried inside its own try, so a constructor or
            // RegisterActions failure is logged and only that connector is missing from the list.
            try
            {
                var connector_info = GetClientConnectorInfo(CreateInstance<IConnector>(type.FullName), _logger);

                manifest.ClientConnectors.Add(connector_info);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        _logger.LogInformation("Scanning assembly for service connector implementations");

        // Find service connectors:

        foreach (var type in FindImplementationsOf<Sdk.Service.IConnector>())
        {
            try
            {
                var connector_info = GetServiceConnectorInfo(CreateInstance<Sdk.Service.IConnector>(type.FullName), _logger);

                manifest.ServiceConnectors.Add(connector_info);
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }
        }

        return manifest;
    }

    /// <summary>
    /// Gives the connector a context whose logger prefixes messages with its Id, collects what it
    /// registers in a fresh registrar, and copies each action's Name into DisplayName.
    /// RegisterActions runs on the passed instance, so any side effects of that method happen here.
    /// </summary>
    public static ClientConnectorInfo GetClientConnectorInfo(IConnector connector, ILogger logger)
    {
        // Create a basic context:

        var context = new Client.BasicContext(
            logger: new ConnectorLogger(connector.Id, logger)
        );

        // Create an action descriptor registrar, and ask the connector to register its actions:

        var action_descriptor_registrar = new Client.ActionDescriptorRegistrar();

        logger.LogDebug("Registering actions for extraction");
        
        connector.RegisterActions(context, action_descriptor_registrar);

        var connector_info = new ClientConnectorInfo
        {
            TypeName = connector.GetType().FullName!,
            Id = connector.Id,
            DisplayName = connector.DisplayName,
            Description = connector.Description,
            // A connector without documentation gives null; the manifest's path is non-null (empty).
            DocumentationPath = connector.DocumentationPath ?? string.Empty,
            Actions = action_descriptor_registrar.Items.Select(action => new ClientActionInfo
            {
                Id = action.Id,
                DisplayName = action.Name,
                Description = action.Description,
                ActionType = action.ActionType
            }).ToList()
        };

        return connector_info;
    }

    /// <summary>
    /// Same extraction as the client version, for service connectors, without a documentation path.
    /// </summary>
    public static ServiceConnectorInfo GetServiceConnectorInfo(Sdk.Service.IConnector connector, ILogger logger)
    {
        // Create a basic context:

        var context = new Service.BasicContext(
            logger: new ConnectorLogger(connector.Id, logger)
        );

        // Create an action descriptor registrar, and ask the connector to register its actions:

        var action_descriptor_registrar = new Service.ActionDescriptorRegistrar();

        logger.LogDebug("Registering actions for extraction");
        
        connector.RegisterActions(context, action_descriptor_registrar);

        var connector_info = new ServiceConnectorInfo
        {
            TypeName = connector.GetType().FullName!,
            Id = connector.Id,
            DisplayName = connector.DisplayName,
            Description = connector.Description,
            Actions = action_descriptor_registrar.Items.Select(action => new ServiceActionInfo
            {
                Id = action.Id,
                DisplayName = action.Name,
                Description = action.Description,
                ActionType = action.ActionType
            }).ToList()
        };

        return connector_info;
    }

    /// <summary>
    /// Reads '&lt;name&gt;.config' beside the assembly, so 'Foo.dll' gives 'Foo.config'. Returns
    /// false with a null result when the file is absent, when it cannot be read or parsed (the
    /// error is logged), or when its JSON deserializes to null.
    /// </summary>
    public bool TryLoadConfigurationFile(out ConnectorConfigurationFile? configuration_file)
    {
        try
        {
            var configuration_file_path = Path.ChangeExtension(_assemblyPath, ".config");
            if (File.Exists(configuration_file_path))
            {
                _logger.LogInformation($"Reading configuration file '{configuration_file_path}'");

                // Read the configuration file contents:

                using var sr = File.OpenText(configuration_file_path);

                using var reader = new Newtonsoft.Json.JsonTextReader(sr);
                var serializer = new Newtonsoft.Json.JsonSerializer();

                // Read and parse configuration file contents:
                configuration_file = serializer.Deserialize<ConnectorConfigurationFile>(reader);

                return configuration_file != null;
            }
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }

        configuration_file = null;

        return false;
    }

    /// <summary>
    /// Forces the lazy load so that a failing load throws at this call instead of at a later
    /// member.
    /// </summary>
    public void EnsureLoaded()
    {
        // Load the assembly:

        _ = _assembly.Value;
    }

    /// <summary>
    /// Reads the assembly-level TargetFrameworkAttribute and returns its FrameworkName, or null
    /// when the attribute is missing; loads the assembly if needed.
    /// </summary>
    public string? GetTargetFrameworkOrNull()
    {
        var target_framework_attribute = _assembly.Value.GetCustomAttributes().OfType<TargetFrameworkAttribute>().FirstOrDefault();
        return target_framework_attribute?.FrameworkName;
    }
}
