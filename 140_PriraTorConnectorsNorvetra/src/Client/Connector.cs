/*
 * Connects the Norvetra client to the connector host. It registers the upload, browse and routing
 * actions, declares the three connection settings, and builds and tests a NorvetraClient from
 * those settings. Setting values flow through LoadConnectionOptions into ConnectionOptions, and
 * then through ValidateConnectionOptions inside the tuple-returning CreateClient. Both the
 * out-parameter CreateClient and TestConnection build on that method. Load hooks an
 * AssemblyResolve handler on the current AppDomain and Unload removes it, so the two calls must be
 * paired or the handler stays attached.
 */
using PriraTor.Connectors.Norvetra.Client.Actions;
using PriraTor.Connectors.Norvetra.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Import;
using PriraTor.Connectors.Sdk.Client.Actions.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Reflection;

namespace PriraTor.Connectors.Norvetra.Client;

public class Connector : IConnector, IConnectionTestFeature
{
    public string Id { get; } = "PriraTor.WebApps";
    public string DisplayName { get; } = "PriraTor WebApps";
    public string Description { get; } = "NORVETRA Connector";
    public string DocumentationPath { get; }

    /// <summary>
    /// Each registration pairs an SDK action interface with a factory that hands this connector to
    /// the new action. The three browse actions all register under IAsyncKfiBrowse and differ only
    /// in their implementing class and ActionDescription id.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IAsyncUploadDocument, DfaUpload>(() => new DfaUpload(this),
            new ActionDescription(id: "DfaUpload", name: "Upload Metadata to DFA",
                description: "Upload a Document to Digital Forms Assistant."));

        actions.RegisterType<IAsyncKfiBrowse, PageBrowse>(() => new PageBrowse(this),
            new ActionDescription(id: "PageKfi", name: "Browse for Page", description: "Browse for a Page."));
        actions.RegisterType<IAsyncKfiBrowse, QueueTypeBrowse>(() => new QueueTypeBrowse(this),
            new ActionDescription(id: "QueueTypeKfi", name: "Browse for Queue Type", description: "Browse for a Queue Type."));
        actions.RegisterType<IAsyncKfiBrowse, QueueBrowse>(() => new QueueBrowse(this),
            new ActionDescription(id: "QueueKfi", name: "Browse for Queue", description: "Browse for a Queue."));

        actions.RegisterType<IAsyncUploadDocument, RiaUpload>(() => new RiaUpload(this),
            new ActionDescription(id: "RiaUpload", name: "Upload Document to RIA", description: "Upload a Document to Remote Indexing Assistant."));
        actions.RegisterType<IRoutingOutputDocument, RiaRoutingOutput>(() => new RiaRoutingOutput(this),
            new ActionDescription(id: "RiaRoutingOutput", name: "Route Output Document to RIA", description: "Output a Document to Remote Indexing Assistant using a Routing Output."));
    }

    /// <summary>
    /// The keys declared here must match the indexer keys read in LoadConnectionOptions exactly.
    /// The checkbox key contains spaces and is used verbatim there. The method always returns true.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(key: "ServerUrl",
            display_name: "Server Url",
            description: "Server Url", texttype: ConnectorTextBoxValidations.None,
             defaultValue: "",
             dependsOn: null,
             tag: null);

        setting_definitions.AddTextSetting(key: "ApiKey",
           display_name: "Api Key",
           description: "Api Key", texttype: ConnectorTextBoxValidations.None,
            defaultValue: "",
            dependsOn: null,
            tag: null);

        // The checkbox stores the strings "true" and "false", but LoadConnectionOptions reads its
        // Checked property rather than this text.
        setting_definitions.AddCheckBoxSetting(key: "Ignore SSL Certificate Errors",
            display_name: "Ignore SSL Certificate Errors",
            description: "Ignore SSL Certificate Errors. This can be useful for using Self-Signed certificates",
            checkedValue: "true",
            uncheckedValue: "false",
            defaultChecked: false,
            dependsOn: null,
            tag: null);

        return true;
    }

    /// <summary>
    /// Reports success without contacting the server.
    /// </summary>
    ActionResult IConnector.Heartbeat(IBasicContext context) => ActionResult.SUCCESS;

    ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
    {
        service_collection.AddSharedUI();
        // The handler is an instance method, so while subscribed the AppDomain holds a reference
        // to this connector until Unload removes it.
        AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;

        return ActionResult.SUCCESS;
    }

    ActionResult IConnector.Unload(IBasicContext context)
    {
        AppDomain.CurrentDomain.AssemblyResolve -= AssemblyResolve;

        return ActionResult.SUCCESS;
    }

    /// <summary>
    /// Resolves this assembly and any "PriraTor.WebApps.*" assembly from the plug-in folder, which
    /// the host may not probe.
    /// </summary>
    private Assembly AssemblyResolve(object sender, ResolveEventArgs args)
    {
        // The match is on the full display name, so a request for this assembly with a different
        // version or public key falls through to the name check below.
        if (args.Name == GetType().Assembly.FullName)
            return GetType().Assembly;

        AssemblyName name = new AssemblyName(args.Name);

        if (name.Name.StartsWith("PriraTor.WebApps.", StringComparison.CurrentCultureIgnoreCase))
        {
            // If the assembly location has no directory, the path is just the file name, which
            // File.Exists resolves against the current directory.
            string file_path = Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location) ?? string.Empty, name.Name + ".dll");

            if (File.Exists(file_path))
                return Assembly.LoadFrom(file_path);
        }

        // Returning null leaves the request unresolved, so any other handlers or the normal load
        // failure take over.
        return null;
    }

    public static ConnectionOptions LoadConnectionOptions(
        IContext context,
        ISettings connection_settings)
    {
        // Placeholders in the text settings are expanded from the context before validation, so a
        // value that expands to empty is rejected later. The checkbox value is not expanded.
        string serverUrl = connection_settings["ServerUrl"].ReplacePlaceholders(context);
        string apiKey = connection_settings["ApiKey"].ReplacePlaceholders(context);
        bool ignoreSslCertificateErrors = connection_settings["Ignore SSL Certificate Errors"].Checked;
        
        return new ConnectionOptions
        {
            ServerUrl = serverUrl,
            ApiKey = apiKey,
            IgnoreSslCertificateErrors = ignoreSslCertificateErrors
        };
    }

    private (bool isValid, string errorMessage) ValidateConnectionOptions(
        IContext context,
        ConnectionOptions connection_options)
    {
        // Only emptiness is checked, not URL format or whitespace. The server URL is tested first,
        // so only one message is reported even when both values are missing.
        if (string.IsNullOrEmpty(connection_options.ServerUrl))
        {
            context.Logger.LogWarning("A valid Server URL is required");
            return (false, "A valid Server URL is required");
        }

        if (string.IsNullOrEmpty(connection_options.ApiKey))
        {
            context.Logger.LogWarning("A valid API Key is required");
            return (false, "A valid API Key is required");
        }

        return (true, string.Empty);
    }

    /// <summary>
    /// Returns true only when the client was built and the connection test succeeded; on a failed
    /// test norvetra_client is still set.
    /// </summary>
    internal bool CreateClient(
        IContext context,
        ConnectionOptions connection_options,
        out NorvetraClient norvetra_client)
    {
        (bool is_valid, string error_message, NorvetraClient client) = CreateClient(context, connection_options);
        // The out value is assigned before the validity check so it is set on every path. It is
        // null whenever creation failed.
        norvetra_client = client;
        if (is_valid == false)
        {
            context.LogUserErrorMessage(error_message);
            return false;
        }

        // Task.Run starts the async test on a thread-pool thread, and the caller then blocks until
        // it finishes. No cancellation token is passed to the test.
        ClientResult testResult = Task.Run(() => client.TestConnectAsync()).GetAwaiter().GetResult();
        
        if (testResult.Success)
        {
            context.Logger.LogInformation("Connection successful");
        }
        else if (!testResult.Cancelled)
        {
            // A cancelled test logs nothing here and still makes the method return false.
            context.Logger.LogWarning("Unable to connect to server. Status: " + testResult.ErrorMessage);
        }

        return testResult.Success;
    }

    internal (bool isSuccess, string errorMessage, NorvetraClient norvetraClient) CreateClient(
        IContext context,
        ConnectionOptions connection_options)
    {
        (bool is_valid, string error_message) = ValidateConnectionOptions(context, connection_options);
        if (is_valid == false)
        {
            context.LogUserErrorMessage(error_message);
            return (false, error_message, null);
        }

        // Exceptions from the NorvetraClient constructor become a failure tuple carrying the full
        // exception text, including the stack trace.
        try
        {
            var client = new NorvetraClient(
                context.Logger,
                connection_options);
            
            return (true, string.Empty, client);
        }
        catch (Exception exception)
        {
            context.Logger.LogWarning(exception, exception.ToString());
            return (false, exception.ToString(), null);
        }
    }

    /// <summary>
    /// A cancelled test result is turned into OperationCanceledException, so the caller sees
    /// cancellation rather than a failed connection. Any other exception becomes (false, message).
    /// </summary>
    public async Task<(bool, string)> TestConnection(
        IContext context,
        ISettings connection_settings,
        CancellationToken cancellation_token)
    {
        try
        {
            ConnectionOptions connection_options = LoadConnectionOptions(context, connection_settings);
            (bool isCreated, string errorMessage, NorvetraClient norvetra_client) = CreateClient(context, connection_options);
            
            if (!isCreated)
            {
                return (isConnected: false, errorMessage);
            }

            var result = await norvetra_client.TestConnectAsync(cancellation_token)
                .ConfigureAwait(false);
            
            if (result.Cancelled)
            {
                throw new OperationCanceledException(result.ErrorMessage);
            }
            
            return (isConnected: result.Success, result.ErrorMessage);
        }
        catch (OperationCanceledException)
        {
            // Rethrown explicitly so the general catch below does not turn cancellation into a
            // failed-connection result.
            throw;
        }
        catch (Exception exception)
        {
            return (isConnected: false, exception.Message);
        }
    }
}
