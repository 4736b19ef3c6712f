/*
 * Wraps one connector assembly file on disk: the assembly itself is loaded lazily on first use,
 * while file size and version resources are read straight from the path. GenerateManifest scans
 * the loaded types for client and service connector implementations, creates each by name, has it
 * register its actions into a fresh registrar and copies the resulting descriptions into a
 * ConnectorManifest. Sibling files are found by swapping the assembly's extension, for the
 * manifest path and the optional JSON configuration file. EnsureLoaded lets callers force the load
 * up front.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using PriraTor.Integrations.Models;
using PriraTor.Connectors.Sdk.Client;
using Microsoft.Extensions.Logging;
using System.Linq;
using PriraTor.Integrations.Connectors.Models;
using Newtonsoft.Json;
using Path = System.IO.Path;
using IOFile = System.IO.File;
using TypeInfo = System.Reflection.TypeInfo;

namespace PriraTor.Integrations.Connectors
{
  /// <summary>
  /// Loader for connector assemblies
  /// </summary>
  public class ConnectorAssembly
  {
    private readonly ILogger _logger;
    private readonly string _assemblyPath;
    /// <summary>
    /// Evaluated only on first access to Value, so constructing this object touches no assembly;
    /// with the default Lazy mode a load exception is cached and rethrown on every later access.
    /// </summary>
    private readonly Lazy<Assembly> _assembly;

    /// <summary>
    /// ConnectorAssembly constructor
    /// </summary>
    public ConnectorAssembly(string assembly_path, ILogger logger)
    {
      _assemblyPath = assembly_path;
      _assembly = new(() => LoadFromFile(assembly_path, logger));

      _logger = logger;
    }

    /// <summary>
    /// Load an assembly by file path
    /// </summary>
    private static Assembly LoadFromFile(string assembly_path, ILogger logger)
    {
      logger.LogInformation($"Loading connector assembly '{assembly_path}'");

      return Assembly.LoadFrom(assembly_path);
    }

    /// <summary>
    /// Swaps only the last extension: for a path ending in Foo.dll this yields Foo.manifest.json in
    /// the same folder. Nothing here reads or writes that file.
    /// </summary>
    public string ManifestPath => Path.ChangeExtension(_assemblyPath, ".manifest.json");

    /// <summary>
    /// Returns the FileVersionInfo of the assembly
    /// </summary>
    private FileVersionInfo GetFileVersionInfo()
        => FileVersionInfo.GetVersionInfo(_assemblyPath);

    /// <summary>
    /// Finds all classes in the assembly which inherit from the <paramref name="TInterface"/> interface
    /// </summary>
    /// <typeparam name="TInterface">Interface from which to search for implementors</typeparam>
    /// <returns><see cref="IEnumerable{T}"/> of <see cref="Type"/></returns>
    private IEnumerable<Type> FindImplementationsOf<TInterface>()
    {
      var interface_type = typeof(TInterface);

      // Enumeration is deferred: the assembly is loaded and GetTypes runs only when the caller's
      // foreach starts.
      foreach (var type in _assembly.Value.GetTypes())
      {
        // Matches interfaces by full name rather than by Type identity, so an interface of the
        // same name from another loaded copy of the SDK assembly still counts. Abstract classes
        // are skipped because they cannot be instantiated, and interfaces report IsAbstract as
        // true, so they are skipped too.
        if (type.GetInterfaces().Any(i => i.FullName == interface_type.FullName) && !type.IsAbstract)
        {
          yield return type;
        }
      }
    }

    /// <summary>
    /// Creates an instance of connector
    /// </summary>
    /// <param name="type_name">Full type name of the connector</param>
    /// <returns>Instance of connector with type <paramref name="type_name"/></returns>
    public TInterface CreateInstance<TInterface>(string type_name)
    {
      _logger.LogInformation($"Creating instance of connector type '{type_name}'");
      // Looks the type up by full name in the loaded assembly and runs its public parameterless
      // constructor; Assembly.CreateInstance returns null when no type of that name is found.
      return (TInterface)_assembly.Value.CreateInstance(type_name)!;
    }

    private TInterface CreateInstance<TInterface>(Type type)
    {
      _logger.LogInformation($"Creating instance of connector type '{type.FullName}'");
      return (TInterface)Activator.CreateInstance(type)!;
      }

    /// <summary>
    /// Generates the information for this connectors
    /// </summary>
    /// <returns><see cref="ConnectorManifest"/></returns>
    public ConnectorManifest GenerateManifest()
    {
      var file_info = new FileInfo(_assemblyPath);
      var file_version_info = GetFileVersionInfo();
      // Size and version strings come from the file on disk, while AssemblyVersion comes from the
      // loaded assembly, so building the manifest forces the load.
      var manifest = new ConnectorManifest
      {
        FileSize = file_info.Length,
        AssemblyVersion = _assembly.Value.GetName().Version!.ToString(),
        FileVersion = file_version_info.FileVersion!,
        CompanyName = file_version_info.CompanyName!,
        LegalCopyright = file_version_info.LegalCopyright!,
        ProductName = file_version_info.ProductName!,
      };


      _logger.LogInformation("Scanning assembly for client connector implementations");

      // Each connector is created, registered and described inside its own try, so one that throws
      // is logged and left out while the rest still reach the manifest.
      foreach (var connector_type in FindImplementationsOf<PriraTor.Connectors.Sdk.Client.IConnector>())
      {
        try
        {
          var connector = CreateInstance<PriraTor.Connectors.Sdk.Client.IConnector>(connector_type.FullName!);

          var info = GetClientConnectorInfo(connector, _logger);
          manifest.ClientConnectors.Add(info);
        }
        catch (Exception ex)
        {
          _logger.LogError(ex, ex.ToString());
        }
      }

      _logger.LogInformation("Scanning assembly for service connector implementations");

      foreach (var connector_type in FindImplementationsOf<PriraTor.Connectors.Sdk.Service.IConnector>())
      {
        try
        {
          var connector = CreateInstance<PriraTor.Connectors.Sdk.Service.IConnector>(connector_type.FullName!);

          var info = GetServiceConnectorInfo(connector, _logger);
          manifest.ServiceConnectors.Add(info);
        }
        catch (Exception ex)
        {
          _logger.LogError(ex, ex.ToString());
        }
      }

      return manifest;
    }

    /// <summary>
    /// Runs the connector's own RegisterActions against a new registrar, then keeps only the
    /// descriptive fields of each registered action; no provider factory is invoked, so no action
    /// instance is created.
    /// </summary>
    public static ClientConnectorInfo GetClientConnectorInfo(PriraTor.Connectors.Sdk.Client.IConnector connector, ILogger logger)
    {
      // Messages the connector logs during registration go through a ConnectorLogger prefixed with
      // its Id.
      var context = new Connectors.Client.BasicContext
      (
        new ConnectorLogger(connector.Id, logger)
      );

      var registrar = new Connectors.Client.ActionDescriptorRegistrar();

      logger.LogDebug("Registering actions for extraction");
      connector.RegisterActions(context, registrar);

      return new ClientConnectorInfo
      {
        TypeName = connector.GetType().FullName!,

        Id = connector.Id!,
        DisplayName = connector.DisplayName!,
        Description = connector.Description!,
        DocumentationPath = connector.DocumentationPath!,

        Actions = registrar.Items.Select(action => new ClientActionInfo
        {
          Id = action.Id,
          DisplayName = action.Name,
          Description = action.Description,
          ActionType = action.ActionType,
        }).ToList(),
      };
    }

    /// <summary>
    /// Same steps as the client version, using the service context and registrar; service info
    /// carries no documentation path.
    /// </summary>
    public static ServiceConnectorInfo GetServiceConnectorInfo(PriraTor.Connectors.Sdk.Service.IConnector connector, ILogger logger)
    {
      var context = new Connectors.Service.BasicContext
      (
        new ConnectorLogger(connector.Id, logger)
      );

      var registrar = new Connectors.Service.ActionDescriptorRegistrar();

      logger.LogDebug("Registering actions for extraction");
      connector.RegisterActions(context, registrar);

      return new ServiceConnectorInfo
      {
        TypeName = connector.GetType().FullName!,

        Id = connector.Id!,
        DisplayName = connector.DisplayName!,
        Description = connector.Description!,

        Actions = registrar.Items.Select(action => new ServiceActionInfo
        {
          Id = action.Id,
          DisplayName = action.Name,
          Description = action.Description,
          ActionType = action.ActionType,
        }).ToList(),
      };
    }

    public bool TryLoadConfigurationFile(out ConnectorConfigurationFile? configuration_file)
    {
      try
      {
        // For Foo.dll the file read is Foo.config beside it; a missing file is not an error and
        // falls through to false.
        var config_path = Path.ChangeExtension(_assemblyPath, ".config");
        if (IOFile.Exists(config_path))
        {
          _logger.LogInformation($"Reading configuration file '{config_path}'");

          using var file = IOFile.OpenText(config_path);
          using var reader = new JsonTextReader(file);
          var serializer = new JsonSerializer();

          configuration_file = serializer.Deserialize<ConnectorConfigurationFile>(reader);
          // Content that deserializes to null, such as a JSON null, returns false; read or parse
          // errors are logged and also end in false with a null result.
          return configuration_file != null;
        }
      }
      catch (Exception ex)
      {
        _logger.LogError(ex, ex.ToString());
      }

      configuration_file = null;
      return false;
    }


    /// <summary>
    /// Eagerly load the assembly
    /// </summary>
    public void EnsureLoaded()
    {
      // Reading Value triggers the load once; later calls return without reloading.
      _ = _assembly.Value;
    }
  }
}
