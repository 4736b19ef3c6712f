/*
 * Defines the connector's identity and its three connection settings, and registers the download,
 * browse and upload actions, each built with a reference back to this instance. The actions call
 * CreateClient, which reads the settings, builds a login handler and a FlexClient, and waits
 * synchronously for ConnectAsync before returning a status; the client is handed out even when the
 * connection fails. CheckUserAuth reuses CreateClient and reports success only for a connected
 * client. Interactive authorisation is not offered, and the load, unload and heartbeat hooks do no
 * work.
 */
using System;
using PriraTor.Connectors.DocuShare.Flex.Common;
using PriraTor.Connectors.DocuShare.Flex.Library;
using PriraTor.Connectors.DocuShare.Flex.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.DocuShare.Flex.Service;

internal class Connector : IConnector
{
    #region Settings

    private const string SERVICE_URL = "ServiceUrl";
    private const string USER_NAME = "Username";
    private const string PASSWORD = "Password";

    #endregion Settings

    public string Id { get; } = "DocuShare.Flex";

    public string DisplayName { get; } = "DocuShare Flex";

    public string Description { get; } = "DocuShare Flex Connector";

    /// <summary>
    /// Each factory passes this instance so the action can call CreateClient later.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IDownload, DocumentDownload>(
            () => new DocumentDownload(this),
            new ActionDescription(
                "Document",
                "Download a Document",
                "Download a document."));

        actions.RegisterType<IBrowse, DocumentAndFolderBrowse>(
            () => new DocumentAndFolderBrowse(this),
            new ActionDescription(
                "DocumentAndFolder",
                "Browse for Documents and Folders",
                "Browse for documents and folders."));

        actions.RegisterType<IUpload, DocumentUpload>(
            () => new DocumentUpload(this),
            new ActionDescription(
                "UploadDocument",
                "Upload Document",
                "Upload a new document or revision."));
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for DocuShare Server");
        setting_definitions.AddTextSetting(USER_NAME, USER_NAME, "Username for DocuShare Server");
        setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Password for DocuShare Server");

        return true;
    }

    /// <summary>
    /// new Uri throws on a missing or malformed Service URL; CreateClient catches that and returns
    /// it as an Error.
    /// </summary>
    private static ConnectionSettings LoadSettings(ISettings action_settings)
    {
        var settings = new ConnectionSettings
        {
            ServiceUrl = new Uri(action_settings[SERVICE_URL].Value),
            Username = action_settings[USER_NAME].Value,
            Password = action_settings[PASSWORD].Value
        };
        return settings;
    }

    private LoginAuthenticationHandler CreateLoginAuthenticationHandler(IContext context,
        ConnectionSettings settings)
    {
        var login_authentication_handler = new LoginAuthenticationHandler(
            settings.ServiceUrl,
            context.Logger,
            settings.Username,
            settings.Password);
        return login_authentication_handler;
    }

    /// <summary>
    /// The client_authorisation argument is not read here; credentials come from the username and
    /// password settings. The out client is assigned before connecting, so callers may receive a
    /// non-null client together with a failing status.
    /// </summary>
    internal ActionResult CreateClient(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation, out IFlexClient? client)
    {
        client = null;
        try
        {
            var connection_settings_loaded = LoadSettings(connection_settings);

            var login_authentication_handler = CreateLoginAuthenticationHandler(context, connection_settings_loaded);

            client = new FlexClient(
                connection_settings_loaded.ServiceUrl,
                context.Logger,
                login_authentication_handler);

            // Blocks on the asynchronous connect so the method can return a plain ActionResult and
            // hand back the client through its out parameter.
            var load_result = client.ConnectAsync().GetAwaiter().GetResult();
            if (load_result.Success)
            {
                context.Logger.LogInformation("Connection successful");
                return new ActionResult(StatusCodes.Success);
            }

            if (!load_result.Cancelled)
            {
                context.Logger.LogWarning($"Unable to connect to Dropbox. Status: {load_result.ErrorMessage}");
            }

            // Maps the failed connect status through ToActionResult, so Unauthorised stays
            // distinct from Error.
            return load_result.ToActionResult();
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            context.Logger.LogWarning("CreateClient Ex: " + ex.Message);
            return new ActionResult(StatusCodes.Error, ex.Message);
        }
    }

    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings,
        ClientAuthorisation client_authorisation)
    {
        try
        {
            // Success depends on the client's IsConnected flag rather than on client_result's
            // status; any failure is reported as Error with the errors from CreateClient, so an
            // Unauthorised status is not kept.
            var client_result = CreateClient(context, connection_settings, client_authorisation, out var client);
            try
            {
                if (client != null && client.IsConnected)
                {
                    return new ActionResult(StatusCodes.Success);
                }

                return new ActionResult(StatusCodes.Error, client_result.Errors);
            }
            catch (AggregateException aex)
            {
                // Unwraps an AggregateException to its inner exception so that the outer catch
                // reports that exception's message.
                throw aex.Flatten().InnerException;
            }
        }
        catch (Exception ex)
        {
            return new ActionResult(StatusCodes.Error, ex.Message);
        }
    }

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings,
        InteractiveAuthorisationParameters authorisation_parameters)
    {
        // Returning false means no interactive authorisation parameters are supplied; login uses
        // the stored connection settings.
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
