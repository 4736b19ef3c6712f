/*
 * Registers one client action, a select-list browse, defines the connection settings a user fills
 * in, and opens signed-in REST clients for that action. The browse provider is built with this
 * connector and calls CreateClient with its own context and settings, so the setting ids defined
 * here are the ones CreateClient reads back. Load adds the shared UI services to the container;
 * heartbeat and unload only report success.
 */
using PriraTor.Connectors.DocuWare.Client.Actions;
using PriraTor.Connectors.DocuWare.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.DependencyInjection;

namespace PriraTor.Connectors.DocuWare.Client;

/// <summary>
/// Client connector: a capture field whose items come from a file cabinet dialog field's select list.
/// </summary>
public class Connector : IConnector
{
    public string Id { get; } = "DocuWare";

    public string DisplayName { get; } = "DocuWare";

    public string Description { get; } = "DocuWare Connector";

    public string DocumentationPath { get; } = "";

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // The factory hands the provider this connector, which is how the provider reaches
        // CreateClient.
        actions.RegisterType<IKfiBrowse, SelectListBrowseProvider>(() => new SelectListBrowseProvider(this),
            new ActionDescription("SelectListBrowse", "Select List Browse", "Choose an item from a file cabinet dialog field's select list."));
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(ConnectionSettingNames.SERVICE_URL, "Service URL", "URL of the DocuWare Platform service.");
        setting_definitions.AddTextSetting(ConnectionSettingNames.ORGANISATION, "Organisation", "DocuWare organisation.");
        // Unlike the service connector's version, this list setting passes
        // ConnectorEditModes.GuidedEntry before the credentials entry and the two method names.
        setting_definitions.AddListSetting(ConnectionSettingNames.AUTH_METHOD, "Authentication", "How to sign in to DocuWare.", ConnectorEditModes.GuidedEntry, ConnectionSettingNames.AUTH_CREDENTIALS, ConnectionSettingNames.AUTH_METHODS);
        setting_definitions.AddTextSetting(ConnectionSettingNames.USERNAME, "Username", "DocuWare user name.");
        setting_definitions.AddPasswordSetting(ConnectionSettingNames.PASSWORD, "Password", "DocuWare password.");
        return true;
    }

    /// <summary>
    /// A signed-in client for the connection settings; sign-in failures are thrown for the actions to report.
    /// </summary>
    internal RestClient CreateClient(IContext context, ISettings connection_settings)
    {
        var client = new RestClient(context.Logger);
        try
        {
            // Each value is read by its id through the settings indexer, then mapped to sign-in
            // parameters by ToConnectionParams.
            client.Login(ConnectionSettingNames.ToConnectionParams(id => connection_settings[id].Value));
            return client;
        }
        catch
        {
            // If Login throws, the client is disposed and the exception is rethrown unchanged, so
            // a failed sign-in never leaves an open client behind.
            client.Dispose();
            throw;
        }
    }

    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
        service_collection.AddSharedUI();
        return ActionResult.Success;
    }

    public ActionResult Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    public ActionResult Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }
}
