/*
 * Plugs a WebDAV connector into the host SDK. It registers four actions, each built with a
 * reference back to this connector, and declares server, username and password settings. Actions
 * turn the connection settings they receive into a WebDavClient through CreateClient, which splits
 * a backslash-qualified username into domain and user and returns either a client or the exception
 * text. TestConnection follows the same path, then asks the client to reach the server and reports
 * the result as an already completed task. Load calls AddSharedUI on the service collection;
 * Heartbeat and Unload only report success.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.WebDav.Client.Actions;
using PriraTor.Connectors.WebDav.Common;
using PriraTor.Connectors.WebDav.Library;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.WebDav.Client
{
    public class Connector : IConnector, IConnectionTestFeature
    {
        #region Fields

        /// <summary>
        /// Each constant is both the setting id and its label in SettingDefinitions, and the lookup
        /// key in LoadConnectionSettings, so the two methods must use the same constants.
        /// </summary>
        private const string SERVER = "Server";
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";

        #endregion

        #region IConnector

        public string Id { get; } = "WebDav";

        public string DisplayName { get; } = "WebDAV";

        public string Description { get; } = "WebDAV Connector";

        public string DocumentationPath { get; }

        /// <summary>
        /// Every factory lambda passes this connector, which is how the actions reach CreateClient
        /// and LoadConnectionSettings.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IJobImportDocument, JobImportDocument>(() => new JobImportDocument(this),
                    new Sdk.ActionDescription("ImportDocument", "Import Document", "Import a Document for processing."));

            actions.RegisterType<IJobOutputDocument, JobOutputDocument>(() => new JobOutputDocument(this),
                    new Sdk.ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping."));

            actions.RegisterType<IKfiBrowse, DocumentAndFolderBrowse>(() => new DocumentAndFolderBrowse(this),
                    new Sdk.ActionDescription("DocumentAndFolder", "Browse for Documents and Folders", "Browse for documents and folders."));

            actions.RegisterType<IUploadDocument, DocumentUpload>(() => new DocumentUpload(this),
                    new Sdk.ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(SERVER, SERVER, "Enter the WebDAV server's URL");
            setting_definitions.AddTextSetting(USERNAME, USERNAME, "Enter the WebDAV Username");
            setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the WebDAV Password");

            return true;
        }

        /// <summary>
        /// Copies the raw string values by key; the username keeps any domain prefix here and is
        /// split only in CreateClient.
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

        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }
        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            service_collection.AddSharedUI();

            return ActionResult.Success;
        }
        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        #endregion

        /// <summary>
        /// Out-parameter form for callers that only need success: the error text is dropped and
        /// webdav_client is null whenever success is false.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out WebDavClient webdav_client)
        {
            (bool success, string error_message, WebDavClient client) = CreateClient(context, connection_settings);

            webdav_client = client;

            return success;
        }

        #region IConnectionTestFeature

        internal (bool success, string error_message, WebDavClient client) CreateClient(IContext context, ISettings connection_settings)
        {
            try
            {
                ConnectionSettings model = LoadConnectionSettings(connection_settings);
                string[] userAndDomain = model.Username.Split('\\');

                ConnectionParams connectionParams = new ConnectionParams
                {
                    Server = model.Server,
                    Username = userAndDomain.Length == 2 ? userAndDomain[1] : userAndDomain[0],
                    UserDomain = userAndDomain.Length == 2 ? userAndDomain[0] : string.Empty,
                    Password = model.Password
                };

                WebDavClient client = new WebDavClient(connectionParams, context.Logger);

                return (true, string.Empty, client);
            }
            catch (Exception ex)
            {
                // Failures are logged and returned rather than thrown, so callers only check the
                // success flag.
                context.Logger.LogWarning(ex, ex.ToString());

                return (false, ex.ToString(), null);
            }
        }

        /// <summary>
        /// The work runs synchronously, so the returned task is already complete when the method
        /// returns.
        /// </summary>
        public Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                (bool success, string error_message, WebDavClient client) = CreateClient(context, connection_settings);

                if (!success)
                {
                    return Task.FromResult((false, error_message));
                }

                WebDavClientResult result = client.TestConnection();

                return Task.FromResult((result.Success, result.ErrorMessage));
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Unlike CreateClient, which returns the full ex.ToString(), this path reports
                // only the exception message.
                return Task.FromResult((false, ex.Message));
            }
        }
        #endregion
    }
}
