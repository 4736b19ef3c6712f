/*
 * Plugs an SFTP connection into the connector host: it registers five actions that each receive
 * this instance, declares the connection settings a user fills in, and at load registers a shared
 * client factory plus a connection pool of at most five in the service collection. Actions and the
 * connection test then call the client-creation methods. Those methods read the settings and
 * choose the pooled or non-pooled path on each call. The create methods return a wrapped
 * connection, or a failed result carrying the exception message.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sftp.Client.Actions;
using PriraTor.Connectors.Sftp.Library;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.Sftp.Client;

/// <summary>
/// A business connector to provide the ability to interact with a SFTP server.
/// </summary>
public class Connector : IConnector, IConnectionTestFeature
{
    /// <summary>
    /// Setting keys; each is used both when declaring the setting and when reading its value back,
    /// so a key must stay identical in both places.
    /// </summary>
    const string SERVER = "Server";
    const string PORT = "Port";
    const string USERNAME = "Username";
    const string PASSWORD = "Password";
    const string KEY_FILE = "KeyFile";
    const string PASSPHRASE = "Passphrase";
    const string USE_CONNECTION_POOLING = "UseConnectionPooling";

    /// <summary>
    /// Upper bound handed to the ConnectionPool built in Load.
    /// </summary>
    const int POOL_MAX_SIZE = 5;

    /// <inheritdoc/>
    public string Id { get; } = "SFTP";

    /// <inheritdoc/>
    public string DisplayName { get; } = "SFTP";

    /// <inheritdoc/>
    public string Description { get; } = "SFTP Connector";

    /// <inheritdoc/>
    public string DocumentationPath { get; }

    /// <inheritdoc/>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Each action gets a delegate that builds a fresh instance bound to this connector, which
        // is how actions reach CreateClient and CreateClientAsync. The routing action reuses the
        // ImportDocuments id but is registered under its own interface type.
        actions.RegisterType<IJobImportDocument, JobImportDocument>(() => new JobImportDocument(this),
            new("ImportDocument", "Import Document", "Import a Document for processing."));
        actions.RegisterType<IJobImportDocuments, JobImportDocuments>(() => new JobImportDocuments(this),
            new("ImportDocuments", "Import Documents", "Import Documents for processing."));
        actions.RegisterType<IJobOutputDocument, JobOutputDocument>(() => new JobOutputDocument(this),
            new("OutputDocument", "Output Document", "Output a Document without Upload mapping."));
        actions.RegisterType<IRoutingImportDocuments, RoutingImportDocuments>(() => new RoutingImportDocuments(this),
            new("ImportDocuments", "Route Import Documents", "Import Documents using Routing."));
        
        actions.RegisterType<IUploadDocument, DocumentUpload>(() => new DocumentUpload(this),
            new("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
    }

    /// <inheritdoc/>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(SERVER, SERVER, "Enter the hostname or IP address of the SFTP server");
        // The port is entered as text restricted to digits, with 22 prefilled.
        setting_definitions.AddTextSetting(PORT, PORT, "Enter the SFTP server port (default is 22)", ConnectorTextBoxValidations.Numbers, "22");
        setting_definitions.AddTextSetting(USERNAME, USERNAME, "Enter the SFTP username");
        setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the SFTP password", "");
        setting_definitions.AddBrowseSetting(KEY_FILE, "Key File", "Enter the SFTP server keyfile path", ConnectorBrowseButtons.Files, ConnectorEditModes.ComboBox, "");
        setting_definitions.AddPasswordSetting(PASSPHRASE, PASSPHRASE, "Enter the SFTP server passphrase", "");
        // Pooling defaults to checked; CreateAndConnectClientCore reads this flag on every call,
        // so a change takes effect on the next connection.
        setting_definitions.AddCheckBoxSetting(USE_CONNECTION_POOLING, "Use Connection Pooling", "When enabled keeps connections open for upto 15 mins to reduce the number of connections made against the SFTP server.", "true", "false", true);
        return true;
    }

    /// <summary>
    /// Copies the stored settings into connection options, reading the port with 22 as the fallback
    /// value; all other fields are copied as stored.
    /// </summary>
    static ConnectionOptions LoadConnectionParams(ISettings action_settings)
    {
        return new ConnectionOptions
        {
            Server = action_settings[SERVER].Value,
            Port = action_settings[PORT].ValueAsInt32(22),
            Username = action_settings[USERNAME].Value,
            Password = action_settings[PASSWORD].Value,
            KeyFile = action_settings[KEY_FILE].Value,
            Passphrase = action_settings[PASSPHRASE].Value,
        };
    }

    #region IConnector implementation

    ActionResult IConnector.Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    ActionResult IConnector.Load(IBasicContext context, Microsoft.Extensions.DependencyInjection.IServiceCollection service_collection)
    {
        service_collection.AddSharedUI();

        service_collection.AddSingleton<SftpClientFactory>();
        // Registered as a factory delegate, so the log line and the pool construction run when
        // ConnectionPool is first resolved, not during Load. The pool then lives as a singleton
        // and shares the singleton SftpClientFactory.
        service_collection.AddSingleton(service_provider =>
        {
            context.Logger.LogInformation("Creating connection pool: MaxSize={PoolSize}", POOL_MAX_SIZE);

            var factory = service_provider.GetRequiredService<SftpClientFactory>();

            return new ConnectionPool(context.Logger, factory, POOL_MAX_SIZE);
        });

        return ActionResult.Success;
    }

    ActionResult IConnector.Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <summary>
    /// Any exception from building or connecting is logged as a warning, reported to the user and
    /// turned into a failed result holding only the message, so callers check the result rather
    /// than catch.
    /// </summary>
    internal CreateClientResult CreateClient(IContext context, ISettings connection_settings)
    {
        try
        {
            return CreateClientResult.Ok(CreateAndConnectClientCore(context, context.Logger, connection_settings));
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning("{ex}", ex);

            context.LogUserErrorMessage("CreateClient Ex: " + ex.Message);

            return CreateClientResult.Fail(ex.Message);
        }
    }

    internal async Task<CreateClientResult> CreateClientAsync(IContext context, ISettings connection_settings, CancellationToken cancellation_token = default)
    {
        try
        {
            // Connecting blocks, so the core runs on a thread-pool thread; failures here are
            // logged at error level, unlike the synchronous version's warning.
            return CreateClientResult.Ok(await Task.Run(() => CreateAndConnectClientCore(context, context.Logger, connection_settings)).ConfigureAwait(false));
        }
        catch (Exception ex)
        {
            context.Logger.LogError("{ex}", ex);

            context.LogUserErrorMessage("CreateClient Ex: " + ex.Message);

            return CreateClientResult.Fail(ex.Message);
        }
    }

    IConnectionInstance CreateAndConnectClientCore(IContext context, Microsoft.Extensions.Logging.ILogger logger, ISettings connection_settings)
    {
        var connection_params = LoadConnectionParams(connection_settings);

        // The pooled path hands the options to the shared pool's Acquire; otherwise a new client
        // is connected through the factory and wrapped in a DisposableConnection.
        if (connection_settings[USE_CONNECTION_POOLING].Checked) 
        {
            logger.LogTrace("Getting pooled SFTP connection");

            return context.GetService<ConnectionPool>().Acquire(connection_params);
        }
        else
        {
            logger.LogTrace("Getting non-pooled SFTP connection");

            return new DisposableConnection(context.GetService<SftpClientFactory>().CreateAndConnectClient(connection_params));
        }
    }
    #endregion IConnector implementation

    #region IConnectionTestFeature implementation

    public Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
    {
        try
        {
            // The using disposes the connection after IsConnected is read, whether it came from
            // the pool or was created fresh.
            using var connection = CreateAndConnectClientCore(context, context.Logger, connection_settings);

            return Task.FromResult((connection.Instance.IsConnected, string.Empty));
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            return Task.FromResult((false, ex.ToString()));
        }
    }
    #endregion IConnectionTestFeature implementation
}
