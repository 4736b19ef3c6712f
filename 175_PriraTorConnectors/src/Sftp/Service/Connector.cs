/*
 * Defines the SFTP connection settings, registers the download, browse and upload actions, and
 * builds the connections those actions use. CreateConnection reads the settings into
 * ConnectionOptions. It then either acquires a connection from the shared pool or creates a fresh
 * client wrapped in DisposableConnection, depending on the pooling checkbox. Any exception becomes
 * a failed CreateClientResult. Load registers the SftpClientFactory and ConnectionPool singletons
 * that CreateAndConnectClientCore later resolves through the context. Callers own the returned
 * instance and dispose it when done.
 */
using Microsoft.Extensions.DependencyInjection;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Extensions;
using Microsoft.Extensions.Logging;
using System;
using PriraTor.Connectors.Sftp.Library;

namespace PriraTor.Connectors.Sftp.Service;

internal class Connector : IConnector
{
    /// <summary>
    /// Keys shared by SettingDefinitions and LoadConnectionParams; each lookup depends on these
    /// matching exactly.
    /// </summary>
    private const string SERVER = "Server";
    private const string PORT = "Port";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";
    private const string KEY_FILE = "KeyFile";
    private const string PASSPHRASE = "Passphrase";
    private const string USE_CONNECTION_POOLING = "UseConnectionPooling";

    /// <summary>
    /// Passed to the ConnectionPool constructor when Load's factory builds the pool.
    /// </summary>
    private const int POOL_MAX_SIZE = 50;

    public string Id { get; } = "SFTP";

    public string DisplayName { get; } = "SFTP";

    public string Description { get; } = "SFTP Connector";

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Every factory passes this connector, so each action instance opens its connections
        // through CreateConnection.
        actions.RegisterType<Sdk.Service.Actions.IDownload, Actions.DocumentDownload>(
            () => new Actions.DocumentDownload(this),
            new ActionDescription("Document", "Download a Document", "Download a document."));

        actions.RegisterType<Sdk.Service.Actions.IBrowse, Actions.DocumentAndFolderBrowse>(
            () => new Actions.DocumentAndFolderBrowse(this),
            new ActionDescription("DocumentAndFolder", "Browse for Documents and Folders",
                "Browse for documents and folders."));

        actions.RegisterType<Sdk.Service.Actions.IUpload, Actions.DocumentUpload>(
            () => new Actions.DocumentUpload(this),
            new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(SERVER, SERVER, "Enter the hostname or IP address of the SFTP server");
        // The "22" default here matches the fallback that ValueAsInt32(22) uses in
        // LoadConnectionParams.
        setting_definitions.AddTextSetting(PORT, PORT, "Enter the SFTP server port (default is 22)",
            TextBoxValidations.Integer, "22");
        setting_definitions.AddTextSetting(USERNAME, USERNAME, "Enter the SFTP username");
        setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the SFTP password");
        setting_definitions.AddTextSetting(KEY_FILE, "Key File", "Enter the SFTP server keyfile path");
        setting_definitions.AddPasswordSetting(PASSPHRASE, PASSPHRASE, "Enter the SFTP server passphrase");
        setting_definitions.AddCheckBoxSetting(
            USE_CONNECTION_POOLING,
            "Use Connection Pooling",
            "When enabled keeps connections open for upto 15 mins to reduce the number of connections made against the SFTP server.",
            "true",
            "false",
            true
        );

        return true;
    }

    /// <summary>
    /// Values are copied as read, with no checks; only the port has a fallback, 22.
    /// </summary>
    private static ConnectionOptions LoadConnectionParams(ISettings action_settings)
    {
        return new ConnectionOptions
        {
            Server = action_settings[SERVER].Value,
            Port = action_settings[PORT].ValueAsInt32(22),
            Username = action_settings[USERNAME].Value,
            Password = action_settings[PASSWORD].Value,
            KeyFile = action_settings[KEY_FILE].Value,
            Passphrase = action_settings[PASSPHRASE].Value
        };
    }

    /// <summary>
    /// Never throws: failures from reading settings, resolving services or connecting are logged
    /// and returned as Fail with the exception message.
    /// </summary>
    internal CreateClientResult CreateConnection(IContext context, ISettings connection_settings)
    {
        try
        {
            return CreateClientResult.Ok(CreateAndConnectClientCore(context, context.Logger, connection_settings));
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning("{method}: {ex}", nameof(CreateConnection), ex);
            return CreateClientResult.Fail(ex.Message);
        }
    }

    private IConnectionInstance CreateAndConnectClientCore(IContext context, ILogger logger, ISettings connection_settings)
    {
        var connection_params = LoadConnectionParams(connection_settings);

        // Read on every call, so each set of connection settings chooses pooled or unpooled
        // independently.
        if (connection_settings[USE_CONNECTION_POOLING].Checked)
        {
            logger.LogTrace("Getting pooled SFTP connection");
            var connection_pool = context.GetService<ConnectionPool>();
            return connection_pool.Acquire(connection_params);
        }
        else
        {
            logger.LogTrace("Getting non-pooled SFTP connection");
            var client_factory = context.GetService<SftpClientFactory>();
            // The wrapper gives the unpooled client the same IConnectionInstance shape as a pooled
            // one, so callers dispose both the same way.
            return new DisposableConnection(client_factory.CreateAndConnectClient(connection_params));
        }
    }

    /// <summary>
    /// Only username authorisation is accepted; the connection is opened solely to prove the
    /// credentials and is disposed when the method returns.
    /// </summary>
    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
    {
        if(client_authorisation.Type == InteractiveAuthorisationTypes.Username)
        {
            var create_result = CreateConnection(context, connection_settings);
            if(create_result.IsFailed)
            {
                return new ActionResult(StatusCodes.Failed, create_result.ErrorMessage);
            }

            using var sftp_connection = create_result.Client;

            return new ActionResult(StatusCodes.Ok);
        }

        context.Logger.LogWarning("Interactive authorisation is not supported");
        return new ActionResult(StatusCodes.Failed, "Not supported");
    }

    /// <summary>
    /// Always reports healthy without contacting any server.
    /// </summary>
    public bool Heartbeat(IBasicContext context)
    {
        return true;
    }

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, PriraTor.Connectors.Sdk.Service.Authorisation.InteractiveAuthorisationParameters authorisation_parameters)
    {
        // Declares username authorisation, the only type CheckUserAuth accepts.
        authorisation_parameters.Type = InteractiveAuthorisationTypes.Username;
        return true;
    }

    public bool Load(IBasicContext context, IServiceCollection service_collection)
    {
        service_collection.AddSingleton<SftpClientFactory>();
        // The factory lambda runs when the pool is first resolved, and the pool shares the
        // singleton SftpClientFactory with the unpooled path.
        service_collection.AddSingleton<ConnectionPool>(service_provider =>
        {
            context.Logger.LogInformation("Creating connection pool: MaxSize={PoolSize}", POOL_MAX_SIZE);

            var client_factory = service_provider.GetRequiredService<SftpClientFactory>();
            return new ConnectionPool(context.Logger, client_factory, POOL_MAX_SIZE);
        });

        return true;
    }

    public bool Unload(IBasicContext context)
    {
        return true;
    }
}
