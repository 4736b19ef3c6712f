/*
 * Plugs the CSV creator into the connector SDK. It registers one upload action backed by CreateCsv
 * and declares no settings. It answers heartbeat, load and unload with success and does no work in
 * them.
 */
using PriraTor.Connectors.CsvCreator.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Connectors.CsvCreator.Client;

public class Connector : IConnector
{
    public string Id => "CSV Creator";

    public string DisplayName => "CSV Creator";

    public string Description => "CSV Creator Connector";

    public string? DocumentationPath => null;

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Binds the IUploadDocument action contract to CreateCsv, using a factory lambda that
        // builds a new instance on each call, and gives the action's name, title and description.
        actions.RegisterType<IUploadDocument, CreateCsv>(
            () => new CreateCsv(),
            new ActionDescription(
                "UploadDocument",
                "Upload Document",
                "Upload a New Document or Revised Document."));
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        return false;
    }

    ActionResult IConnector.Heartbeat(IBasicContext context)
    {
        return ActionResult.True;
    }

    ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
    {
        return ActionResult.True;
    }

    ActionResult IConnector.Unload(IBasicContext context)
    {
        return ActionResult.True;
    }
}
