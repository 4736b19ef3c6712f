// Missing from the shipped part: the WebDAV connector's service side, written for the build from its callers (the
// browse, download and upload actions take it and call LoadConnectionSettings and CreateClient) and from the client
// Connector beside it, whose settings and client it shares.
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.WebDav.Common;
using PriraTor.Connectors.WebDav.Library;
using PriraTor.Connectors.WebDav.Service.Actions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.WebDav.Service
{
    /// <summary>
    /// Service-side WebDAV connector. It registers the browse, download and upload actions and
    /// defines the Server, Username and Password settings that those actions read back through this
    /// class.
    /// </summary>
    public class Connector : IConnector
    {
        /// <summary>
        /// Keys of the connection settings. SettingDefinitions and LoadConnectionSettings must use
        /// the same keys to find the values.
        /// </summary>
        private const string SERVER = "Server";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";

        public string Id { get; } = "WebDav";
        public string DisplayName { get; } = "WebDAV";
        public string Description { get; } = "WebDAV Connector";

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each action is made through a factory that passes this connector in, which is how
            // the actions reach LoadConnectionSettings and CreateClient.
            actions.RegisterType<IBrowse, DocumentAndFolderBrowse>(() => new DocumentAndFolderBrowse(this),
                new ActionDescription("DocumentAndFolder", "Browse for Documents and Folders", "Browse for documents and folders."));
            actions.RegisterType<IDownload, DocumentDownload>(() => new DocumentDownload(this),
                new ActionDescription("DownloadDocument", "Download Document", "Download a document."));
            actions.RegisterType<IUpload, DocumentUpload>(() => new DocumentUpload(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(SERVER, SERVER, "Enter the WebDAV server's URL");
            setting_definitions.AddTextSetting(USERNAME, USERNAME, "Enter the WebDAV Username");
            setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the WebDAV Password");
            return true;
        }

        /// <summary>
        /// Copies the three values as stored. The user name keeps any domain prefix; CreateClient
        /// splits it.
        /// </summary>
        public static ConnectionSettings LoadConnectionSettings(ISettings action_settings)
        {
            return new ConnectionSettings()
            {
                Server = action_settings[SERVER].Value,
                Username = action_settings[USERNAME].Value,
                Password = action_settings[PASSWORD].Value
            };
        }

        /// <summary>
        /// The client for the saved connection, as the client Connector makes it: a "DOMAIN\user" name is split into
        /// domain and user.
        /// </summary>
        internal WebDavClientResult CreateClient(ILogger logger, ISettings connection_settings, out WebDavClient client)
        {
            // client stays null whenever an Error result comes back, so callers must check the
            // result before using it.
            client = null!;
            try
            {
                var model = LoadConnectionSettings(connection_settings);
                // Splits on a backslash: "OFFICE\scanner" gives domain "OFFICE" and user
                // "scanner", while "scanner" alone gives an empty domain. A null user name becomes
                // "", giving an empty user and domain.
                var user_and_domain = (model.Username ?? string.Empty).Split('\\');

                client = new WebDavClient(new ConnectionParams
                {
                    Server = model.Server,
                    Username = user_and_domain.Length == 2 ? user_and_domain[1] : user_and_domain[0],
                    UserDomain = user_and_domain.Length == 2 ? user_and_domain[0] : string.Empty,
                    Password = model.Password
                }, logger);

                return WebDavClientResult.Ok();
            }
            catch (Exception ex)
            {
                // Exceptions from reading settings or building the client are returned as an Error
                // result carrying the message, not thrown.
                logger.LogWarning(ex, ex.ToString());
                return WebDavClientResult.Error(ex.Message);
            }
        }

        /// <summary>
        /// No interactive sign-in. Credentials come only from the saved settings, and every user
        /// check reports success.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters) => false;

        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation) => new ActionResult(StatusCodes.Success);

        /// <summary>
        /// Heartbeat, Load and Unload do no work and report success.
        /// </summary>
        public bool Heartbeat(IBasicContext context) => true;

        public bool Load(IBasicContext context, IServiceCollection service_collection) => true;

        public bool Unload(IBasicContext context) => true;
    }
}
