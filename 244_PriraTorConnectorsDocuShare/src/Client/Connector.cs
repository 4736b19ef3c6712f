/*
 * Defines the server connector: it registers the browse, import, output and upload actions,
 * declares the connection settings, and turns those settings into a connected WebClient. Each
 * action is given this connector and calls CreateClient whenever it needs a session, so every call
 * builds and connects a new client. TestConnection goes through the same path and reports its
 * success flag and message. Apart from adding shared UI services on load, the lifecycle methods
 * only return Success.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.DocuShare.Client.Actions;
using PriraTor.Connectors.DocuShare.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.UI;

namespace PriraTor.Connectors.DocuShare.Client;

public class Connector : IConnector, IConnectionTestFeature
{
    #region CONSTANTS
    /// <summary>
    /// Keys of the connection settings; SettingDefinitions creates them and CreateClient reads
    /// them, so both must use the same names.
    /// </summary>
    private const string SERVER = "Server";
    private const string DOMAIN = "Domain";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";
    private const string PROXY_ADDRESS = "ProxyAddress";
    #endregion

    /// <summary>
    /// Each registration pairs an action interface with a factory that passes this connector in, so
    /// every action it creates can reach CreateClient. Three different browse providers are
    /// registered under IKfiBrowse and are told apart by the id in their ActionDescription.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IJobImportDocument, JobImportDocumentProvider>(
            () => new JobImportDocumentProvider(this),
            new ActionDescription("ImportDocument", "Import Document", "Import a Document for processing."));

        actions.RegisterType<IJobOutputDocument, JobOutputDocumentProvider>(
            () => new JobOutputDocumentProvider(this),
            new ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping."));

        actions.RegisterType<IKfiBrowse, DocumentAndCollectionBrowseProvider>(
            () => new DocumentAndCollectionBrowseProvider(this),
            new ActionDescription("DocumentAndCollection", "Browse for Documents and Collections", "Browse for documents and collections."));

        actions.RegisterType<IKfiBrowse, ObjectQueryLookupProvider>(
            () => new ObjectQueryLookupProvider(this),
            new ActionDescription("ObjectQuery", "Object Query", "Lookup an object's properties."));

        actions.RegisterType<IKfiBrowse, PropertyMenuItemLookupProvider>(
            () => new PropertyMenuItemLookupProvider(this),
            new ActionDescription("PropertyMenuItem", "Lookup Property Menu Items", "Lookup property menu items (drop-down list)."));

        actions.RegisterType<IUploadDocument, DocumentUpload>(
            () => new DocumentUpload(this),
            new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(SERVER, SERVER, "The base URL of the DocuShare Server");
        setting_definitions.AddTextSetting(DOMAIN, DOMAIN, "The DocuShare domain to login to. Leave blank to use the default domain. Note: this value is case senstive");
        setting_definitions.AddTextSetting(USERNAME, USERNAME, "The user name to login as");
        setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "The user's password");
        setting_definitions.AddTextSetting(PROXY_ADDRESS, "Proxy Address", "Use a proxy server to connect to the DocuShare Server");

        return true;
    }

    ActionResult IConnector.Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <summary>
    /// Adds the shared UI services to the service collection; nothing else is set up on load.
    /// </summary>
    ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
    {
        service_collection.AddSharedUI();

        return ActionResult.Success;
    }

    ActionResult IConnector.Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <summary>
    /// For callers that need only a yes or no: the error message is dropped, and web_client is null
    /// whenever false is returned.
    /// </summary>
    internal bool CreateClient(IContext context, ISettings connection_settings, out WebClient web_client)
    {
        var (success, _, client) = CreateClient(context, connection_settings);
        web_client = client;

        return success;
    }

    /// <summary>
    /// Builds connection parameters from the settings and connects a new WebClient. A blank Domain
    /// falls back to the literal "DocuShare", so an empty setting connects to that domain while
    /// "Sales" is passed through unchanged. Any status other than Okay returns false with the
    /// status in the message. An exception is logged, shown to the user and returned as a failure
    /// rather than thrown to the caller.
    /// </summary>
    internal (bool Success, string ErrorMessage, WebClient? Client) CreateClient(IContext context, ISettings connection_settings)
    {
        try
        {
            var connection_params = new ConnectionParams()
            {
                Server = connection_settings[SERVER].Value!,
                Domain = string.IsNullOrEmpty(connection_settings[DOMAIN].Value) ? "DocuShare" : connection_settings[DOMAIN].Value!,
                Username = connection_settings[USERNAME].Value!,
                Password = connection_settings[PASSWORD].Value!,
                ProxyAddress = connection_settings[PROXY_ADDRESS].Value!,
            };

            var web_client = new WebClient(context.Logger);

            var status = web_client.Connect(connection_params);

            if (status == ConnectStatus.Okay)
            {
                context.Logger.LogInformation("Connection successful");

                return (true, null, web_client);
            }
            else
            {
                context.Logger.LogWarning($"Unable to connect to DocuShare. Status: {status}");

                return (false, $"Unable to connect to DocuShare. Status: {status}", null);
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"CreateClient Ex: {ex.Message}");

            return (false, $"CreateClient Ex: {ex.Message}", null);
        }
    }

    public string Id { get; } = "DocuShare";
    public string DisplayName { get; } = "DocuShare";
    public string Description { get; } = "DocuShare Connector";
    public string DocumentationPath { get; } = $"https://docs.prirator.com.au/prirator-desktop-server/{Version.Major}.{Version.Minor}/docushare";
    /// <summary>
    /// Static, so it is set before the instance initializer of DocumentationPath reads its major
    /// and minor numbers.
    /// </summary>
    private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;

    /// <summary>
    /// Runs synchronously and returns an already completed task; the cancellation token is not
    /// read.
    /// </summary>
    public Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
    {
        try
        {
            var (success, message, _) = CreateClient(context, connection_settings);

            return Task.FromResult((success, message));
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            return Task.FromResult((false, ex.Message));
        }
    }
}
