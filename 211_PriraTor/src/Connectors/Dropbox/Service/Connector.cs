/*
 * Registers the Dropbox connector's download, browse and upload actions and defines its connection
 * settings. It also supplies the OAuth2 authorisation-code parameters, choosing between built-in
 * and custom client credentials. Every action gets its client from CreateClient on each request;
 * CreateClient builds a session from the caller's OAuth authorisation and connects synchronously.
 * CheckUserAuth goes through the same path and then reads the root folder to confirm access. Load,
 * Unload and Heartbeat only report success.
 */
using PriraTor.Connectors.Dropbox.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Sdk.Service.DynamicQuery;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Dropbox.Service
{
    internal class Connector : IConnector
    {
        /// <summary>
        /// Setting keys are the ConnectionSettings property names and are shared by
        /// SettingDefinitions and LoadSettings.
        /// </summary>
        private const string OAUTH_REGISTRATION = nameof(ConnectionSettings.OAuthRegistration);
        private const string CLIENT_ID          = nameof(ConnectionSettings.ClientId);
        private const string CLIENT_SECRET      = nameof(ConnectionSettings.ClientSecret);
        private const string REDIRECT_URI       = nameof(ConnectionSettings.RedirectUri);

        /// <summary>
        /// INBUILT is compared as an exact string in InteractiveAuthorisationParameters; any other
        /// registration value, such as CUSTOM, uses the Client ID and Secret from settings.
        /// </summary>
        private const string INBUILT = "Inbuilt";
        private const string CUSTOM  = "Custom";

        public string Id          { get; } = "Dropbox";
        public string DisplayName { get; } = "Dropbox";
        public string Description { get; } = "Dropbox Connector";

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each factory captures this connector, so every action builds its clients through the
            // same CreateClient; the second argument gives the action's id, name and description.
            actions.RegisterType<IDownload, Actions.DocumentDownload>(() => new(this),
                                                                      new("Document", "Download a Document", "Download a document."));
            actions.RegisterType<IBrowse, Actions.DocumentAndFolderBrowse>(() => new(this),
                                                                           new("DocumentAndFolder", "Browse for Documents and Folders", "Browse for documents and folders."));
            actions.RegisterType<IUpload, Actions.DocumentUpload>(() => new(this),
                                                                  new("UploadDocument", "Upload Document", "Upload a new document or revision."));
        }

        /// <summary>
        /// Choices offered by the OAuth Registration list setting.
        /// </summary>
        private static readonly string[] OAUTH_REGISTRATIONS = new[] { INBUILT, CUSTOM };

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddListSetting(OAUTH_REGISTRATION,
                                               "OAuth Registration",
                                               "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.",
                                               INBUILT,
                                               OAUTH_REGISTRATIONS);
            // Client ID and Client Secret are only used when the registration is not INBUILT.
            setting_definitions.AddTextSetting(CLIENT_ID,
                                               "Client ID",
                                               "Client ID of the OAuth application registered for Dropbox",
                                               TextBoxValidations.None,
                                               "");
            setting_definitions.AddPasswordSetting(CLIENT_SECRET,
                                                   "Client Secret",
                                                   "Client Secret of the OAuth application registered for Dropbox",
                                                   "");
            // Defaults to the BRILELIN redirect address; a different redirect normally needs the Custom
            // registration, since the built-in one is tied to its own redirect.
            setting_definitions.AddTextSetting(REDIRECT_URI,
                                               "Redirect URI",
                                               "Redirect URI; default for BRILELIN testing, change to " + DropboxConstants.NORVETRA_REDIRECT_URL +
                                               " for localhost NORVETRA",
                                               TextBoxValidations.None,
                                               DropboxConstants.BRILELIN_REDIRECT_URL);

            return true;
        }

        /// <summary>
        /// Reads each value as a string by key; RedirectUri is used whichever registration is
        /// chosen.
        /// </summary>
        private static ConnectionSettings LoadSettings(ISettings action_settings)
        {
            return new ConnectionSettings
            {
                OAuthRegistration = action_settings[OAUTH_REGISTRATION].Value,
                ClientId          = action_settings[CLIENT_ID].Value,
                ClientSecret      = action_settings[CLIENT_SECRET].Value,
                RedirectUri       = action_settings[REDIRECT_URI].Value
            };
        }

        /// <summary>
        /// Returns a status and, through the out parameter, a client; callers must use client only
        /// when the status is Success. client is set to null first so it is assigned on every path,
        /// including the missing sign-in and the exception, while after a failed connect it holds
        /// the DropboxClient whose connect failed.
        /// </summary>
        internal ActionResult CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out IDropboxClient client)
        {
            client = null;

            try
            {
                // A connection with no interactive sign-in has no token to use, so it is rejected
                // with IncorrectAuthentication before any network call.
                if (client_authorisation.Type == InteractiveAuthorisationTypes.None)
                {
                    context.Logger.LogWarning("OAuth sign-in is required to perform this operation.");
                    return new ActionResult(StatusCodes.IncorrectAuthentication, "OAuth sign-in is required to perform this operation.");
                }

                var session = new OAuthSession(client_authorisation);
                client = new DropboxClient(context.Logger, session);
                // Blocks on the async connect because this method returns its client through an
                // out parameter, which async methods cannot have; GetResult rethrows the original
                // exception, which the catch turns into UnexpectedError.
                var result = client.ConnectAsync().GetAwaiter().GetResult();

                if (result.Success)
                {
                    context.Logger.LogInformation("Connection successful");
                }
                else
                {
                    context.Logger.LogWarning("Unable to connect to Dropbox. Status: " + result.ErrorMessage);
                }

                return result.ToActionResult();
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex,ex.ToString());
                context.Logger.LogWarning("CreateClient Ex: " + ex.Message);
                return new ActionResult(StatusCodes.UnexpectedError,ex.Message);
            }
        }

        /// <summary>
        /// Checks the sign-in end to end: after connecting, it also reads the root folder (null
        /// path), so a failure of that read is reported too.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            try
            {
                var action_result = CreateClient(context, connection_settings, client_authorisation,out var client);

                if (action_result.Status != StatusCodes.Success)
                {
                    return action_result;
                }

                context.Logger.LogInformation("Attempting to get root folder");

                var result = client.GetFileAsync(null).GetAwaiter().GetResult();

                return result.ToActionResult();
            }
            catch (Exception ex)
            {
                // Unlike CreateClient, this catch does not log; only the exception message is
                // returned.
                return new ActionResult(StatusCodes.UnexpectedError, ex.Message);
            }
        }

        /// <summary>
        /// Always sets up the OAuth2 authorisation-code flow with Dropbox's fixed authorisation and
        /// token endpoints.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            var action_settings = LoadSettings(connection_settings);
            // Example: with 'Custom' the client id and secret come from the settings; with
            // 'Inbuilt' they come from DropboxConstants and any values typed into the settings are
            // ignored. The redirect URI comes from settings in both cases.
            var use_inbuilt     = action_settings.OAuthRegistration == INBUILT;

            authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
            authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters
            {
                AuthorizationEndpointUri = new Uri(DropboxConstants.AUTHORISATION_ENDPOINT),
                TokenEndpointUri         = new Uri(DropboxConstants.TOKEN_ENDPOINT),
                RedirectUri              = action_settings.RedirectUri,
                ClientId                 = use_inbuilt ? DropboxConstants.CLIENT_ID : action_settings.ClientId,
                ClientSecret             = use_inbuilt ? DropboxConstants.CLIENT_SECRET : action_settings.ClientSecret,
                GrantType                = OAuth2GrantTypes.AuthorisationCode
            };

            return true;
        }

        /// <summary>
        /// The lifecycle hooks keep no state and register no services; each one just reports
        /// success.
        /// </summary>
        public bool Heartbeat(IBasicContext context) => true;

        public bool Load(IBasicContext context, IServiceCollection service_collection) => true;

        public bool Unload(IBasicContext context) => true;
    }
}
