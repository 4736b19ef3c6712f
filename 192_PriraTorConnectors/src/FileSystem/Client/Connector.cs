namespace PriraTor.Connectors.FileSystem.Client;

using System.Windows.Forms;
using PriraTor.Connectors.FileSystem.Client.Actions;
using PriraTor.Connectors.FileSystem.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Extensions;
using PriraTor.Connectors.Sdk.Core.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;


/// <summary>
/// Connector implementation for Export.
/// </summary>
public class Connector : IConnector
{
    private const string SERVER_PROPERTY_ID = "Server";
    private const string USERNAME_PROPERTY_ID = "Username";
    private const string PASSWORD_PROPERTY_ID = "Password";

    /// <summary>
    /// Created lazily by the first connection with a non-empty share and reused by every later
    /// call. It is disposed only in Unload.
    /// </summary>
    private ConnectionPool? _connectionPool;

    /// <summary>
    /// The Runtime connector identifier.
    /// </summary>
    public string Id { get; } = "FileSystem";

    /// <summary>
    /// The connector name.
    /// </summary>
    public string DisplayName { get; } = "File System";

    /// <summary>
    /// The connector description.
    /// </summary>
    public string Description { get; } = "File System Connector";

    /// <summary>
    /// The documentation URL or a valid path to the documentation.
    /// </summary>
    public string DocumentationPath { get; }

    /// <summary>
    /// Method called to register actions.
    /// </summary>
    /// <param name="context">Basic context.</param>
    /// <param name="actions">Interface to register actions for runtime implementation.</param>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IJobOutputDocument, JobOutputDocument>(
            () => new(this),
            new ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping."));

        actions.RegisterType<IRoutingOutputDocument, RoutingOutputDocument>(
            () => new(this),
            new ActionDescription("RouteOutputDocument", "Route Output Document", "Output Document using Routing."));

        actions.RegisterType<IAsyncUploadDocument, FileUpload>(
            () => new(this),
            new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
    }

    /// <summary>
    ///     Define the settings used to connect to the share.
    /// </summary>
    /// <returns>True once the settings are defined.</returns>
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        connection_settings.AddTextSetting(
            SERVER_PROPERTY_ID,
            "Share",
            "Enter the SMB share path.",
            ConnectorTextBoxValidations.None);

        connection_settings.AddTextSetting(
            USERNAME_PROPERTY_ID,
            USERNAME_PROPERTY_ID,
            "Enter the Share username.",
            ConnectorTextBoxValidations.None);

        connection_settings.AddPasswordSetting(
            PASSWORD_PROPERTY_ID,
            PASSWORD_PROPERTY_ID,
            "Enter the Share user's password.");

        return true;
    }

    /// <summary>
    ///     Create a connection to the server.
    /// </summary>
    /// <param name="context">Connector</param>
    /// <param name="connection_settings">Stored connection settings.</param>
    /// <param name="connection">Out parameter where the created connection will be returned.</param>
    /// <returns>True if the connection created, otherwise false.</returns>
    public bool CreateConnection(
        IContext context,
        ISettings connection_settings,
        out IPooledConnection? connection)
    {
        connection = default;

        try
        {
            var network_parameters = ParseConnectionSettings(context, connection_settings);

            // An empty share means no pooled connection is acquired. The method still returns true
            // with a null connection, so callers must accept a null connection as success.
            if (!string.IsNullOrEmpty(network_parameters.Share))
            {
                // The pool is built once with a maximum size of 50. Later calls only acquire from
                // it, so changing the size here affects only the first creation.
                if (_connectionPool is null)
                {
                    context.Logger.LogInformation("Creating connection pool: MaxSize=50");
                    _connectionPool = new(50);
                }

                connection = _connectionPool.Acquire(context.Logger, network_parameters);
            }

            return true;
        }
        catch (Exception ex)
        {
            // Any failure while parsing or acquiring is logged and reported to the user. The
            // method then returns false instead of throwing.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage(ex.Message);
        }

        return false;
    }

    private static Library.Models.NetworkShareParameters ParseConnectionSettings(
        IContext context,
        ISettings connection_settings)
    {
        var server_user = context.ReplacePlaceholders(
            connection_settings[USERNAME_PROPERTY_ID].Value).Split('\\');

        var user = server_user.Length > 1 ? server_user[1] : server_user[0];
        var domain = "";

        if (server_user.Length > 1)
        {
            domain = server_user[0];

            // A "." domain stands for the local machine, so ".\admin" becomes the machine name
            // plus "admin".
            if (domain == ".")
            {
                domain = Environment.MachineName;
            }
        }

        // Secure placeholders are expanded only for the password. Username and share expansion
        // uses the default options.
        var password = context.ReplacePlaceholders(
            connection_settings[PASSWORD_PROPERTY_ID].Value,
            new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true });

        System.Net.NetworkCredential? credentials = default;

        // Only check credentials if we have a username, otherwise this indicates anonymous user.
        if (!string.IsNullOrEmpty(user))
        {
            credentials = new()
            {
                UserName = user,
                Domain = domain,
                Password = password
            };
        }

        return new()
        {
            Share = context.ReplacePlaceholders(connection_settings[SERVER_PROPERTY_ID].Value),
            Credential = credentials
        };
    }


    /// <summary>
    ///     Method called to determine if the connector is functioning.
    /// </summary>
    /// <param name="context">Basic context.</param>
    /// <returns>True if the implementation is supported, otherwise false.</returns>
    public ActionResult Heartbeat(IBasicContext context) => ActionResult.Success;

    /// <summary>
    ///     Method called to load required elements during runtime.
    /// </summary>
    /// <param name="context">Basic context.</param>
    /// <param name="service_collection">Service collection.</param>
    /// <returns>True if load was successful, otherwise false.</returns>
    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        => ActionResult.Success;

    /// <summary>
    ///     Method called to unload resources during runtime.
    /// </summary>
    /// <param name="context">Basic context.</param>
    /// <returns>True if load was unloaded, otherwise false.</returns>
    public ActionResult Unload(IBasicContext context)
    {
        // Disposes the shared pool. A later CreateConnection would reuse the disposed instance,
        // because the field is not reset to null.
        _connectionPool?.Dispose();
        return ActionResult.Success;
    }
}


/// <summary>
/// Provides a simple implementation of <see cref="IWin32Window"/> from 
/// a native handle and is usable as the "owner" parameter for dialog methods.
/// </summary>
/// <param name="windowHandle">Window handle / HWND.</param>
/// <remarks>
/// Using a window as a Form's Parent or owner will automatically
/// get its handle from <see cref="IWin32Window.Handle"/>.
/// </remarks>
internal class SimpleNativeWindow(IntPtr windowHandle) : IWin32Window
{
    /// <summary>
    /// Gets the handle to the window represented by the implementer.
    /// </summary>
    public nint Handle { get; } = windowHandle;
}
