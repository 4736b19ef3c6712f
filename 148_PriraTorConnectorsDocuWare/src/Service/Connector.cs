/*
 * Registers the service actions, document upload and select-list lookup, defines the same
 * connection settings as the client connector, and opens signed-in REST clients for the actions.
 * Both providers are built with this connector and call CreateClient with their own context and
 * settings. CheckUserAuth signs in with the given settings and turns any exception into an error
 * result that carries the exception's message. No interactive authorisation is offered, and load,
 * heartbeat and unload return true without doing anything.
 */
using PriraTor.Connectors.DocuWare.Library;
using PriraTor.Connectors.DocuWare.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Lookup;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuWare.Service;

/// <summary>
/// Service connector: uploads documents to a file cabinet and looks up a dialog field's select list.
/// </summary>
internal class Connector : IConnector
{
    public string Id { get; } = "DocuWare";

    public string DisplayName { get; } = "DocuWare";

    public string Description { get; } = "DocuWare Connector";

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IUpload, UploadDocumentProvider>(() => new UploadDocumentProvider(this),
            new ActionDescription("UploadDocument", "Upload Document", "Store a document in a file cabinet, or add a new version of a document."));
        actions.RegisterType<ILookup, SelectListLookupProvider>(() => new SelectListLookupProvider(this),
            new ActionDescription("SelectListLookup", "Select List Lookup", "Look up the items of a file cabinet dialog field's select list."));
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(ConnectionSettingNames.SERVICE_URL, "Service URL", "URL of the DocuWare Platform service.");
        setting_definitions.AddTextSetting(ConnectionSettingNames.ORGANISATION, "Organisation", "DocuWare organisation.");
        // No edit mode is passed here, unlike the client connector's authentication list.
        setting_definitions.AddListSetting(ConnectionSettingNames.AUTH_METHOD, "Authentication", "How to sign in to DocuWare.", ConnectionSettingNames.AUTH_CREDENTIALS, ConnectionSettingNames.AUTH_METHODS);
        setting_definitions.AddTextSetting(ConnectionSettingNames.USERNAME, "Username", "DocuWare user name.");
        setting_definitions.AddPasswordSetting(ConnectionSettingNames.PASSWORD, "Password", "DocuWare password.");
        return true;
    }

    /// <summary>
    /// A signed-in client for the connection settings; sign-in failures are thrown
    /// (UnauthorisedException, ForbiddenException, RestClientException) for the actions to report.
    /// </summary>
    internal RestClient CreateClient(IContext context, ISettings connection_settings)
    {
        var client = new RestClient(context.Logger);
        try
        {
            // Setting values are read by id and mapped to sign-in parameters by
            // ToConnectionParams.
            client.Login(ConnectionSettingNames.ToConnectionParams(id => connection_settings[id].Value));
            return client;
        }
        catch
        {
            // Disposes the client when Login throws, then rethrows the same exception for the
            // caller to report.
            client.Dispose();
            throw;
        }
    }

    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
    {
        try
        {
            // The using declaration disposes the client once the check is done, on both the
            // success path and the error path.
            using var client = CreateClient(context, connection_settings);
            // A sign-in that did not throw is still checked with IsConnected; a false answer
            // produces the fixed message "Not connected".
            return client.IsConnected() ? new ActionResult(StatusCodes.SUCCESS) : new ActionResult(StatusCodes.ERROR, "Not connected");
        }
        catch (Exception ex)
        {
            // The log gets the whole exception text as a warning, while the result carries only
            // its message.
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult(StatusCodes.ERROR, ex.Message);
        }
    }

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
    {
        // Returns false and leaves the parameters untouched; sign-in relies only on the stored
        // settings.
        return false;
    }

    public bool Heartbeat(IBasicContext context)
    {
        return true;
    }

    public bool Load(IBasicContext context, IServiceCollection service_collection)
    {
        return true;
    }

    public bool Unload(IBasicContext context)
    {
        return true;
    }
}
