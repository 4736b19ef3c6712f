using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Connectors.Manifest;
using PriraTor.Connectors.Manifest.Client;
using PriraTor.Connectors.Sdk.Client;

namespace Connectors.Tests.Shared;

/// <summary>
/// Loads a connector the way the applications do: the assembly's manifest names the connector type,
/// the instance registers its actions through the manifest's registrar, and Load gets a service
/// collection (with the services the application hands in, where a test gives them). Actions are created from their descriptors.
/// </summary>
internal sealed class ManifestConnector : IDisposable
{
    public ManifestConnector(Type connector_type, string connector_id, Action<IServiceCollection>? application_services = null)
    {
        var assembly = new ConnectorAssembly(connector_type.Assembly.Location, NullLogger.Instance);
        Manifest = assembly.GenerateManifest();
        Info = Manifest.ClientConnectors.Single(connector => connector.Id == connector_id);

        Instance = assembly.CreateInstance<IConnector>(Info.TypeName);

        var context = new BasicContext(NullLogger.Instance);
        var registrar = new ActionDescriptorRegistrar();
        Instance.RegisterActions(context, registrar);
        Actions = registrar.Items;

        var services = new ServiceCollection();
        services.AddSingleton<ILogger>(NullLogger.Instance);
        application_services?.Invoke(services);
        if (Instance.Load(context, services) != ActionResult.Success)
        {
            throw new InvalidOperationException($"Connector {connector_id} did not load");
        }
        Services = services.BuildServiceProvider();
    }

    public ConnectorManifest Manifest { get; }

    public ClientConnectorInfo Info { get; }

    public IConnector Instance { get; }

    public IReadOnlyList<IActionDescriptor> Actions { get; }

    public ServiceProvider Services { get; }

    public T Action<T>(string id) where T : class, IActionProvider =>
        Actions.Single(action => action.Id == id && action.InterfaceType == typeof(T)).CreateInstance<T>();

    public void Dispose()
    {
        Instance.Unload(new BasicContext(NullLogger.Instance));
        Services.Dispose();
    }
}
