/*
 * Wraps a connector assembly loaded into a ConnectorLoadContext; instances come only from
 * LoadFromFile. ReadInfo collects the file's size, modified time and version fields, then scans
 * the assembly for concrete IConnector types. Each one is created by its full name and has
 * RegisterActions run against a fresh context and registrar, so its id, names and declared actions
 * can be read into a ConnectorInfo. A connector that fails to load or register is logged and left
 * out of the result, and the rest are still reported.
 */
using System.Collections;
using System.Diagnostics;
using System.Reflection;
using PriraTor.WebApps.Connectors.Extensions;
using PriraTor.WebApps.Connectors.Models;
using PriraTor.WebApps.Connectors.Sdk;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Connectors;

public class ConnectorAssembly
{
    private readonly ILogger _logger;
    private readonly Assembly _assembly;

    /// <summary>
    /// Private so that every instance goes through LoadFromFile and holds an assembly already
    /// loaded into a connector context.
    /// </summary>
    private ConnectorAssembly(ILogger logger, Assembly assembly)
    {
        _logger = logger;
        _assembly = assembly;
    }

    #region Load

    /// <summary>
    /// Loads a new connector assembly from a path.
    /// </summary>
    /// <param name="logger">The logger to be logging operations against.</param>
    /// <param name="loadContext">The load context to load the assembly from.</param>
    /// <param name="assemblyPath">The full path to the assembly.</param>
    public static ConnectorAssembly LoadFromFile(ILogger logger, ConnectorLoadContext loadContext, string assemblyPath)
    {
        logger.LogInformation("Loading connector assembly '{assemblyPath}'", assemblyPath);
        // Loading through the supplied context lets the connector's own dependencies resolve
        // through that context's resolver.
        var assembly = loadContext.LoadFromAssemblyPath(assemblyPath);

        return new ConnectorAssembly(logger, assembly);
    }

    #endregion

    private FileVersionInfo GetFileVersionInfo()
    {
        return FileVersionInfo.GetVersionInfo(_assembly.Location);
    }

    /// <summary>
    /// Lazy iterator, so GetTypes runs on first enumeration; interfaces count as abstract, so only
    /// concrete classes assignable to IConnector are yielded.
    /// </summary>
    private IEnumerable<Type> FindImplementations()
    {
        Type interfaceType = typeof(IConnector);

        foreach (var t in _assembly.GetTypes())
        {
            if (interfaceType.IsAssignableFrom(t))
            {
                if (t.IsAbstract == false)
                {
                    yield return t;
                }
            }
        }
    }

    /// <summary>
    /// Assembly.CreateInstance uses the type's public parameterless constructor and returns null
    /// when the name is not found in this assembly.
    /// </summary>
    public TInterface CreateInstance<TInterface>(string typeName)
    {
        _logger.LogInformation("Creating instance of connector type '" + typeName + "'");
        return (TInterface)_assembly.CreateInstance(typeName)!;
    }

    public AssemblyInfo ReadInfo()
    {
        var fileInfo = new FileInfo(_assembly.Location);
        var versionInfo = GetFileVersionInfo();

        var result = new AssemblyInfo
        {
            FilePath = _assembly.Location,
            FileSize = fileInfo.Length,
            LastModifiedDate = fileInfo.GetModifiedTime(),
            AssemblyVersion = _assembly.GetName().Version!.ToString(),
            FileVersion = versionInfo.FileVersion!,
            CompanyName = versionInfo.CompanyName!,
            LegalCopyright = versionInfo.LegalCopyright!,
            ProductName = versionInfo.ProductName!,
        };

        _logger.LogInformation("Scanning assembly for connector implementations");
        // Each type is created and probed inside its own try, so one failing constructor or
        // RegisterActions call only costs that connector's entry.
        foreach (var type in FindImplementations())
        {
            try
            {
                var connectorType = CreateInstance<IConnector>(type.FullName!);
                var connectorInfo = GetConnectorInfo(connectorType);
                result.Connectors.Add(connectorInfo);
            }
            catch (Exception ex)
            {
                // The full exception text doubles as the log message, so the stack trace appears
                // even where structured exception data is not shown.
                _logger.LogError(ex, ex.ToString());
            }
        }

        return result;
    }

    /// <summary>
    /// Builds a throwaway BasicContext whose logger is tagged with the connector's Id and a fresh
    /// registrar, so the connector's registered actions can be captured as metadata.
    /// </summary>
    private ConnectorInfo GetConnectorInfo(IConnector connector)
    {
        var context = new BasicContext(new ConnectorLogger(connector.Id, _logger));
        var registrar = new ActionDescriptorRegistrar();

        _logger.LogDebug("Registering actions for extraction");
        // The Actions list below is built from whatever this call adds to the registrar, so it
        // must run before registrar.Items is read.
        connector.RegisterActions(context, registrar);

        return new ConnectorInfo
        {
            TypeName = connector.GetType().FullName!,
            Id = connector.Id,
            DisplayName = connector.DisplayName,
            Description = connector.Description,
            Actions = registrar.Items.Select(action => new ActionInfo
            {
                Id = action.Id,
                DisplayName = action.Name,
                Description = action.Description,
                ActionType = action.ActionType,
            }).ToList(),
        };
    }
}
