/*
 * Defines the connector: its identity, its username and password settings, and the actions it
 * offers. RegisterActions hands the host one factory for each action, and every factory passes
 * this connector in. The actions then call back into CreateClient to get a connected client.
 * CreateClient reads the settings, checks that the client API is installed and connects, and it
 * returns a success flag, an error text and the client. TestConnection reuses the same path and
 * reports only whether a connection was made.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Therefore.Client.Actions;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.COM;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Therefore.Client
{
    public class Connector : IConnector, IConnectionTestFeature
    {
        public string Id { get; } = "Therefore";
        public string DisplayName { get; } = "Therefore";
        public string Description { get; } = "Therefore Connector";
        public string DocumentationPath { get; } = @"PriraTor_Therefore_User_Guide.pdf";

        // Settings
        private const string USERNAME = "Username";
        private const string PASSWORD = "Password";

        /// <summary>
        /// Three IKfiBrowse implementations are registered, and only their ActionDescription ids
        /// tell them apart.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<IJobImportDocument, JobImportDocument>(
                () => new JobImportDocument(this),
                new ActionDescription("ImportDocument", "Import Document", "Import a Document for processing.")
            );
            actions.RegisterType<IJobOutputDocument, JobOutputDocument>(
                () => new JobOutputDocument(this),
                new ActionDescription("OutputDocument", "Output Document", "Output a Document without Upload mapping.")
            );
            actions.RegisterType<IKfiBrowse, BrowseCategories>(
                () => new BrowseCategories(this),
                new ActionDescription("BrowseCategories", "Browse for a Category", "Browse for a Category.")
            );
            actions.RegisterType<IKfiBrowse, BrowseDocuments>(
                () => new BrowseDocuments(this),
                new ActionDescription("BrowseDocuments", "Browse for a Document", "Browse for a Document.")
            );
            actions.RegisterType<IKfiBrowse, BrowseKeywords>(
                () => new BrowseKeywords(this),
                new ActionDescription("BrowseKeywords", "Browse Keywords", "Browse Keywords.")
            );
            actions.RegisterType<IUploadDocument, DocumentUpload>(
                () => new DocumentUpload(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document.")
            );
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            // The description says that a blank username and password mean the current login is
            // used.
            setting_definitions.AddTextSetting(USERNAME, USERNAME, "Enter the name of the user to connect, or leave blank to use the current login");
            setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Enter the user password, or leave username and password blank to use the current login");
            return true;
        }

        /// <summary>
        /// The keys must match those added in SettingDefinitions, because lookup is by key.
        /// </summary>
        private static ConnectionParams LoadConnectionParams(ISettings action_settings) => new ConnectionParams()
        {
            Username = action_settings[USERNAME].Value,
            Password = action_settings[PASSWORD].Value,
        };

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

        /// <summary>
        /// Wraps the tuple overload for actions: it shows the error to the user and hands the
        /// client back through out, which is null whenever success is false.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out IThereforeClient rest_client)
        {
            var (success, error, client) = this.CreateClient(context, connection_settings);
            rest_client = client;
            if (!success) context.LogUserErrorMessage(error);

            return success;
        }

        internal (bool success, string error, IThereforeClient client) CreateClient(IContext context, ISettings connection_settings)
        {
            try
            {
                var connectionParams = LoadConnectionParams(connection_settings);
                var client = new ThereforeClient(context.Logger);

                // This check runs after the client object is built but before Connect, so a
                // missing API gives its own message instead of a generic connection failure.
                if (!ThereforeClient.IsClientInstalled())
                {
                    context.Logger.LogWarning("Unable to connect. Please ensure Therefore client is installed and API (TheAPI.dll) is registered");
                    return (false, "Unable to connect. Please ensure Therefore client is installed and API (TheAPI.dll) is registered", null);
                }

                var connResult = client.Connect(connectionParams);
                if (connResult.Success)
                {
                    context.Logger.LogInformation("Connection successful");
                    return (true, string.Empty, client);
                }

                context.Logger.LogWarning("Unable to connect to server");
                // The message from Connect goes back to the caller, while the log records only a
                // general warning.
                return (false, connResult.ErrorMessage, null);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                // The full exception text, including the stack trace, becomes the error string
                // that callers show to the user.
                return (false, ex.ToString(), null);
            }
        }

        /// <summary>
        /// All the work runs synchronously and the result is wrapped in a completed Task; the
        /// cancellation token is never checked.
        /// </summary>
        public Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            try
            {
                var (success, error, client) = this.CreateClient(context, connection_settings);
                // After a successful create, the result comes from client.IsConnected with an
                // empty error, so a false value carries no explanation.
                if (!success) return Task.FromResult((false, error));
                else return Task.FromResult((client.IsConnected, string.Empty));

            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown so that it reaches the caller instead of being turned
                // into a false result by the general catch below.
                throw;
            }
            catch (Exception ex)
            {
                return Task.FromResult((false, ex.Message));
            }
        }
    }
}
