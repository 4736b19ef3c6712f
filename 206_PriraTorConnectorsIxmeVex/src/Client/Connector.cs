/*
 * Each registered factory lambda passes the connector itself into the action it builds, so every
 * search and upload action creates its client through the same CreateClient path. That path reads
 * the four text settings declared in SettingDefinitions. The tuple overload of CreateClient
 * catches every exception during settings parsing and client construction and returns it as a
 * failure message. The bool/out overload wraps it and also logs that message for the user.
 * TestConnection uses the tuple overload directly and then runs one entity search, so it can fail
 * for bad settings and for a rejected request. Heartbeat and Unload do nothing and report Success.
 */
using System;
using System.Threading.Tasks;
using PriraTor.Connectors.IxmeVex.Client.Actions;
using PriraTor.Connectors.IxmeVex.ApiClients;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.IxmeVex.Client
{
    /// <summary>
    /// Connector entry point. It registers one search action per record type plus two upload
    /// actions, and builds a IxmeVexClient from the four connection settings.
    /// </summary>
    public class Connector : IConnector, IConnectionTestFeature
    {
        /// <summary>
        /// Keys shared by SettingDefinitions and LoadSettings, so renaming one side breaks the
        /// other.
        /// </summary>
        private const string SERVICE_URL = "ServiceUrl";
        private const string CLIENT_KEY = "ClientKey";
        private const string VENDOR_KEY = "VendorKey";
        private const string USER_KEY = "UserKey";

        public string DocumentationPath { get; }

        public string Id { get; } = "IxmeVex";
        public string DisplayName { get; } = "IxmeVex";
        public string Description { get; } = "IxmeVex Connector";

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Every search action is the same Search class, differing only in the search object
            // and the ActionDescription id, name and text it is given.
            actions.RegisterType<IAsyncKfiBrowse, Actions.Search>(
                () => new Actions.Search(this, new SearchClients()),
                new ActionDescription("SearchClients", "Search Clients", "Search for a Client."));

            actions.RegisterType<IAsyncKfiBrowse, Actions.Search>(
                () => new Actions.Search(this, new SearchDocuments()),
                new ActionDescription("SearchDocuments", "Search Documents", "Search for a Document."));

            actions.RegisterType<IAsyncKfiBrowse, Actions.Search>(
                () => new Actions.Search(this, new SearchEmployees()),
                new ActionDescription("SearchEmployees", "Search Employees", "Search for an Employee."));

            actions.RegisterType<IAsyncKfiBrowse, Actions.Search>(
                () => new Actions.Search(this, new SearchEntities()),
                new ActionDescription("SearchEntities", "Search Entities", "Search for an Entity."));

            actions.RegisterType<IAsyncKfiBrowse, Actions.Search>(
                () => new Actions.Search(this, new SearchInvoices()),
                new ActionDescription("SearchInvoices", "Search Invoices", "Search for an Invoice."));

            actions.RegisterType<IAsyncKfiBrowse, Actions.Search>(
                () => new Actions.Search(this, new SearchMatters()),
                new ActionDescription("SearchMatters", "Search Matters", "Search for a Matter."));

            actions.RegisterType<IAsyncKfiBrowse, Actions.Search>(
                () => new Actions.Search(this, new SearchWorkitems()),
                new ActionDescription("SearchWorkitems", "Search Workitems", "Search for a Workitem."));

            actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(
                () => new DocumentUpload(this),
                new ActionDescription("DocumentUpload", "Upload a Document", "Upload a Document."));

            actions.RegisterType<IAsyncUploadDocument, MatterUpdatePropertiesUpload>(
                () => new MatterUpdatePropertiesUpload(this),
                new ActionDescription("MatterUpdatePropertiesUpload", "Update a Matter's properties", "Update a Matter's properties."));
        }

        /// <summary>
        /// Specify all of the settings that the user can need to configure to successfully use this connector
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            // All four settings default to empty text with no validation, so a blank or malformed
            // URL is only detected when LoadSettings builds the Uri.
            connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for the IxmeVex server", ConnectorTextBoxValidations.None, "", null, null);
            connection_settings.AddTextSetting(CLIENT_KEY, "Client Key", "Client Key of the registration on the IxmeVex server", ConnectorTextBoxValidations.None, "", null, null);
            connection_settings.AddTextSetting(VENDOR_KEY, "Vendor Key", "Vendor Key of the registration on the IxmeVex server", ConnectorTextBoxValidations.None, "", null, null);
            connection_settings.AddTextSetting(USER_KEY, "User Key", "User Key of the registration on the IxmeVex server", ConnectorTextBoxValidations.None, "", null, null);

            return true;
        }

        private static ConnectionSettings LoadSettings(IContext context, ISettings action_settings)
        {
            return new ConnectionSettings
            {
                ServiceUrl = new Uri(action_settings[SERVICE_URL].Value),
                ClientKey = action_settings[CLIENT_KEY].Value,
                VendorKey = action_settings[VENDOR_KEY].Value,
                UserKey = action_settings[USER_KEY].Value,
            };
        }

        /// <summary>
        /// On failure rest_client is null, because it is copied from the tuple, whose client entry
        /// is null in that case.
        /// </summary>
        internal bool CreateClient(IContext context, ISettings connection_settings, out IxmeVexClient rest_client, int max_results = 200)
        {
            var (success, error_message, new_rest_client) = CreateClient(context, connection_settings, max_results);
            rest_client = new_rest_client;
            if (!success)
            {
                // Callers that use this overload rely on it to show the error, so they only return
                // Error themselves.
                context.LogUserErrorMessage(error_message);
            }

            return success;
        }

        internal (bool success, string error_message, IxmeVexClient rest_client) CreateClient(IContext context, ISettings connection_settings, int max_results)
        {
            // Declared before the try so that the catch block can refer to it.
            IxmeVexClient new_rest_client = null;

            try
            {
                var connection_settings_object = LoadSettings(context, connection_settings);

                new_rest_client = new IxmeVexClient(context.Logger, connection_settings_object, true, max_results);
                return (true, string.Empty, new_rest_client);
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.ToString());
                new_rest_client?.Dispose();
                // The whole exception text becomes the error message, so the user sees the type
                // and the stack trace as well.
                return (false, exception.ToString(), null);
            }
        }

        /// <summary>
        /// Perform any work to keep connections open, or to perform any checks that may be used to display the status of the connection
        /// </summary>
        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.Success;
        }

        /// <summary>
        /// Register any services with the IServiceCollection. The runtime will build the service collection and make it available to all extensions.
        /// </summary>
        public ActionResult Load(IBasicContext context, Microsoft.Extensions.DependencyInjection.IServiceCollection service_collection)
        {
            // AddSharedUI registers the shared UI services into the collection the runtime builds.
            service_collection.AddSharedUI();

            return ActionResult.Success;
        }

        /// <summary>
        /// Perform any work to clean up connections.
        /// </summary>
        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.Success;
        }

        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                // Settings or construction errors return the tuple's full exception text without
                // any request being sent.
                var (success, error_message, rest_client) = CreateClient(context, connection_settings, 200);
                if (!success)
                {
                    return (false, error_message);
                }

                // A search with null criteria acts as the probe, and its Success and ErrorMessage
                // become the test result.
                var entity_search_result = await rest_client.EntitySearchAsync(null).ConfigureAwait(false);
                return (entity_search_result.Success, entity_search_result.ErrorMessage);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                return (false, e.Message);
            }
        }
    }
}
