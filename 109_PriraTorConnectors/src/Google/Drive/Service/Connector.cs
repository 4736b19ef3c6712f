/*
 * Google Drive connector for the PriraTor SDK. It registers download, browse and upload actions,
 * declares the OAuth client settings, and turns those settings into OAuth2 authorisation-code
 * parameters. CreateClient wraps the signed-in authorisation in an OAuthSession, builds a
 * DriveClient and connects it synchronously. CheckUserAuth builds on that by also reading one
 * Drive item to confirm the token is accepted. Settings are read with the same key constants that
 * SettingDefinitions declares, and failures are returned as ActionResult statuses rather than
 * thrown.
 */
using PriraTor.Connectors.Google.Drive.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using PriraTor.Connectors.Google.Drive.Library;
using Google.Apis.Drive.v3.Data;
using Constants = PriraTor.Connectors.Google.Drive.Library.Constants;

namespace PriraTor.Connectors.Google.Drive.Service;

internal class Connector : IConnector
{
    #region Properties

    /// <inheritdoc />
    public string Id { get; } = "Google.Drive";

    /// <inheritdoc />
    public string DisplayName { get; } = "Google Drive";

    /// <inheritdoc />
    public string Description { get; } = "Google Drive Connector";

    #endregion

    #region Constants

    /// <summary>
    /// Keys shared by SettingDefinitions and LoadSettings; renaming one without the other breaks
    /// the settings lookup.
    /// </summary>
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string REDIRECT_URI = "RedirectUri";

    #endregion

    #region Methods

    /// <inheritdoc />
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Each factory hands the new action this connector instance, and the ActionDescription
        // supplies its name, title and description.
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

        actions.RegisterType<IUpload, ServiceUploadDocument>(
            () => new ServiceUploadDocument(this), 
            new ActionDescription(
                "UploadDocument", 
                "Upload Document", 
                "Upload a new document or revision."));
    }

    /// <inheritdoc />
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for Google Drive", TextBoxValidations.None);
        setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for Google Drive");
        setting_definitions.AddTextSetting(REDIRECT_URI, "Redirect URI", "Redirect URI (localhost only)", TextBoxValidations.None, string.Empty);
        return true;
    }

    /// <inheritdoc />
    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
    {
        // The client ID, secret and redirect URI below come straight from the saved settings, read
        // by key.
        ConnectionSettings settings = LoadSettings(connection_settings);

        authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
        // Scopes are joined with single spaces into one scope string, so two scopes a and b become
        // "a b". The endpoints come from library constants.
        authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters
        {
            AuthorizationEndpointUri = new Uri(Constants.AUTHORISATION_ENDPOINT), 
            TokenEndpointUri = new Uri(Constants.TOKEN_ENDPOINT), 
            RedirectUri = settings.RedirectUri, 
            ClientId = settings.ClientId, 
            ClientSecret = settings.ClientSecret, 
            Scope = string.Join(" ", Constants.SCOPES), 
            GrantType = OAuth2GrantTypes.AuthorizationCode
        };

        return true;
    }

    private static ConnectionSettings LoadSettings(ISettings action_settings)
    {
        return new ConnectionSettings
        { 
            ClientId = action_settings[CLIENT_ID].Value,
            ClientSecret = action_settings[CLIENT_SECRET].Value,
            RedirectUri = action_settings[REDIRECT_URI].Value
        };
    }

    /// <summary>
    /// Callers must check the returned Status before using client. It stays null when no sign-in
    /// exists or construction throws, but it is set even when ConnectAsync fails.
    /// </summary>
    internal ActionResult CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out DriveClient client)
    {
        client = default;

        try
        {
            // Without an interactive sign-in there is no token, so the method returns before any
            // network call.
            if (client_authorisation.Type == InteractiveAuthorisationTypes.None)
            {
                context.Logger.LogWarning("OAuth sign-in is required to perform this operation.");
                return new ActionResult(StatusCodes.UserAuthorisationFailed, "OAuth sign-in is required to perform this operation.");
            }

            ISession session = new OAuthSession(client_authorisation);

            client = new DriveClient(context.Logger, session);

            // Blocks on the async connect. GetAwaiter().GetResult() rethrows the task's own
            // exception, which the catch below reports as ExecuteFailed.
            ClientResult result = client.ConnectAsync().GetAwaiter().GetResult();

            if (result.Success)
            {
                context.Logger.LogInformation("Connection successfull");
            }
            else if (!result.Cancelled)
            {
                context.Logger.LogWarning($"Unable to connect to Google Drive. Status: {result.ErrorMessage}");
            }

            return result.ToActionResult();
        }
        catch (Exception ex)
        {
            // Any exception, including an ArgumentException from ToActionResult, is logged twice
            // and reported as ExecuteFailed with its message.
            context.Logger.LogWarning(ex, ex.ToString());
            context.Logger.LogWarning($"CreateClient Ex: {ex.Message}");
            return new ActionResult(StatusCodes.ExecuteFailed, ex.Message);
        }
    }

    /// <summary>
    /// Connects first, then fetches the item with Constants.DEFAULT_ID and maps that result.
    /// </summary>
    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
    {
        try
        {
            ActionResult result = CreateClient(context, connection_settings, client_authorisation, out DriveClient client);

            // Any non-Ok result from CreateClient, including the missing sign-in case, is returned
            // unchanged, so client is used only after an Ok connect.
            if (result.Status != StatusCodes.Ok)
                return result;

            context.Logger.LogInformation("Attempting to get root folder");

            ClientResult<File> response = client.GetFileAsync(Constants.DEFAULT_ID).GetAwaiter().GetResult();

            return response.ToActionResult();
        }
        catch (DriveClientException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            // A DriveClientException carrying HTTP 401 becomes UserAuthorisationFailed; any other
            // exception becomes ExecuteFailed.
            return new ActionResult(StatusCodes.UserAuthorisationFailed, ex.Message);
        }
        catch (Exception ex)
        {
            return new ActionResult(StatusCodes.ExecuteFailed, ex.Message);
        }
    }

    /// <summary>
    /// The lifecycle hooks do no work and always report success.
    /// </summary>
    public bool Heartbeat(IBasicContext context) => true;

    public bool Load(IBasicContext context, IServiceCollection service_collection) => true;

    public bool Unload(IBasicContext context) => true;

    #endregion
}
