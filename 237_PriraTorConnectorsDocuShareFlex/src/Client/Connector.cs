/*
 * The DocuShare Flex connector registers its actions with factories, defines three connection
 * settings, and turns those settings into a connected Flex client. Actions receive this instance
 * and call CreateClient. CreateClient reads the service URL, user name and password, expands
 * placeholders, builds a login handler, and connects synchronously before handing back the client.
 * The bool overload reports failures to the user log itself; the tuple overload returns the
 * message instead, so TestConnection can pass it back before also reading the root folder. Load
 * adds the shared UI services to the container.
 */
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.UI;
using PriraTor.Connectors.DocuShare.Flex.Library.Models;
using PriraTor.Connectors.DocuShare.Flex.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Connectors.DocuShare.Flex.Common;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Client;

public class Connector : IConnector, IConnectionTestFeature
{
    /// <summary>
    /// These keys are used both to define the settings and to read them back in LoadSettings, so
    /// the two must stay the same.
    /// </summary>
    private const string SERVICE_URL = "ServiceUrl";
    private const string USER_NAME = "Username";
    private const string PASSWORD = "Password";

    public string Id { get; } = "DocuShare.Flex";
    public string DisplayName { get; } = "DocuShare Flex";
    public string Description { get; } = "DocuShare Flex Connector";
    public string DocumentationPath {
        get;
    }

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Each registration passes a factory, so a new action object is created whenever the
        // action is used. Every action except BrowseUploadMode receives this connector so it can
        // build clients.
        actions.RegisterType<IJobImportDocument, JobImportDocument>(() => new JobImportDocument(this),
            new ActionDescription("ImportDocument", "Import Document", "Import a Document for processing."));
        actions.RegisterType<IJobImportDocuments, JobImportDocuments>(() => new JobImportDocuments(this),
            new ActionDescription("ImportDocuments", "Import Documents", "Import Documents for processing."));

        actions.RegisterType<IAsyncKfiBrowse, BrowseUploadMode>(() => new BrowseUploadMode(),
            new ActionDescription("BrowseUploadModes", "Browse for Upload Modes", "Browse for Upload Modes."));
        actions.RegisterType<IAsyncKfiBrowse, BrowseFolder>(() => new BrowseFolder(this),
            new ActionDescription("BrowseFolders", "Browse or search Folders",
                "Browse or search for a Folder."));
        actions.RegisterType<IAsyncKfiBrowse, BrowseDocument>(() => new BrowseDocument(this),
            new ActionDescription("BrowseDocuments", "Browse or search Documents",
                "Browse or search for a Document."));
        actions.RegisterType<IAsyncKfiBrowse, ObjectQueryLookup>(() => new ObjectQueryLookup(this),
            new ActionDescription("ObjectQuery", "Object Query", "Lookup an object's properties."));
        actions.RegisterType<IAsyncKfiBrowse, PropertyMenuItemLookup>(() => new PropertyMenuItemLookup(this),
            new ActionDescription("PropertyMenuItem", "Lookup Property Menu Items", "Lookup property menu items (drop-down list)."));

        actions.RegisterType<IJobOutputDocument, JobOutputDocument>(() => new JobOutputDocument(this),
            new ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping."));

        actions.RegisterType<IRoutingImportDocuments, RoutingImportDocuments>(() => new RoutingImportDocuments(this),
            new ActionDescription("RouteImportDocuments", "Route Import Documents", "Import Documents using Routing."));
        actions.RegisterType<IRoutingOutputDocument, RoutingOutputDocument>(() => new RoutingOutputDocument(this),
            new ActionDescription("RouteOutputDocument", "Route Output Document", "Output Document using Routing."));

        actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(() => new DocumentUpload(this),
            new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        // The URL defaults to empty. Until one is entered, the Uri constructor in LoadSettings
        // throws, and CreateClient reports that as a failed connection.
        setting_definitions.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for DocuShare Server",
            ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(USER_NAME, USER_NAME, "Username for DocuShare Server",
            ConnectorTextBoxValidations.None, "");
        setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Password for DocuShare Server","");

        return true;
    }
    
    private static ConnectionSettings LoadSettings(ISettings action_settings)
    {
        // new Uri needs an absolute URI, so a relative, malformed or empty value throws here
        // instead of producing settings.
        var connectionSettings = new ConnectionSettings() {
            ServiceUrl = new Uri(
                action_settings[SERVICE_URL]
                    .Value),
            Username = action_settings[USER_NAME].Value,
            Password = action_settings[PASSWORD].Value,
        }; 
                                 

        return connectionSettings;
    }

    /// <summary>
    /// The heartbeat always returns Success without contacting the server.
    /// </summary>
    ActionResult IConnector.Heartbeat(IBasicContext context) =>
        ActionResult.Success;
    
    ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
    {
        // The only thing Load does is add the shared UI services to the service collection.
        service_collection.AddSharedUI();
        return ActionResult.Success;
    }

    ActionResult IConnector.Unload(IBasicContext context) => ActionResult.Success;

																										
    /// <summary>
    /// Placeholders are expanded for the context of each call, so the same saved settings can
    /// produce different credentials each time.
    /// </summary>
    private LoginAuthenticationHandler CreateLoginAuthenticationHandler(IContext context,
        ConnectionSettings connectionSettings) 
    {                                           
        // Get the username and password from the settings,
        // replacing any placeholders with the values from the context (for example, the context may contain OCR data that can be used in the username or password).
        // Including secure placeholders to expand any placeholders in the password setting of type @@PLATFORM_WF_VALUE_FOR(<name of workflow setting>)@@. 
        string username = context.ReplacePlaceholders(connectionSettings.Username);
        string password = context.ReplacePlaceholders(connectionSettings.Password,
            new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true });

        return new LoginAuthenticationHandler(connectionSettings.ServiceUrl,
            context.Logger, username, password);
    }

    /// <summary>
    /// This overload is for callers that only need a yes or no: the failure message goes to the
    /// user log, and rest_client is null whenever it returns false.
    /// </summary>
    internal bool CreateClient(IContext context, ISettings connection_settings, out IFlexClient rest_client)
    {
        var (success, error_message, client) = CreateClient(context, connection_settings);
        rest_client = client;
        if (!success)
        {
            context.LogUserErrorMessage(error_message);
        }

        return success;
    }

    internal (bool, string, IFlexClient?) CreateClient(IContext context, ISettings connection_settings)
    {
        try
        {
            var settings = LoadSettings(connection_settings);
            
            var loginAuthenticationHandler =
                CreateLoginAuthenticationHandler(context, settings);
            // A new login handler and client are created on every call, so actions never share a
            // connection.
            var client = new FlexClient(settings.ServiceUrl, context.Logger, loginAuthenticationHandler);

            // Blocks the calling thread until the connect completes, because this method returns
            // synchronously.
            var result = client.ConnectAsync().GetAwaiter().GetResult();

            if (result.Success)
            {
                context.Logger.LogInformation("Connection successful");
                return (true, string.Empty, client);
            }

            // The cancellation is thrown rather than returned, and the catch below turns it into a
            // failed tuple that carries the exception text.
            if (result.Cancelled) throw new OperationCanceledException(result.ErrorMessage);

            return (false, result.ErrorMessage, null);
        }
        catch (Exception e)
        {
            context.Logger.LogWarning(e, e.ToString());
            // The message returned is e.ToString(), which includes the exception type and stack
            // trace, not only e.Message.
            return (false, e.ToString(), null);
        }
    }

    public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings,
        CancellationToken cancellation_token)
    {
        try
        {
            // The tuple overload is used so that a connection error comes back as the test result,
            // rather than being written to the user error log.
            var (success, errorMessage, client) = CreateClient(context, connection_settings);
            if (!success) return (false, errorMessage);


            // A successful connect is not enough for the test; the root folder read must also
            // succeed, and its Success flag and message become the result.
            var rootFolderResult = await client.GetRootInfoAsync(cancellation_token).ConfigureAwait(false);
            if (rootFolderResult.Cancelled) throw new OperationCanceledException(rootFolderResult.ErrorMessage);

            return (rootFolderResult.Success, rootFolderResult.ErrorMessage);
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown to the caller, while every other exception becomes a failed
            // result carrying only its message.
            throw;
        }
        catch (Exception e)
        {
            return (false, e.Message);
        }
    }
}
