/*
 * Defines the eDOCS REST connector: its identity, its four registered actions, its connection
 * settings and how those settings become an authenticated EdocsClient. The browse providers get
 * this instance and call GetOrCreateClient, which logs a user error when connecting fails.
 * TestConnection uses the same internal routine and then lists libraries to confirm the session
 * works. Each call of that routine builds and connects a new client, blocking on the async connect
 * call, and stores the DST response header as the authentication token.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.AlraVia.eDocs.Rest.Client.Actions;
using PriraTor.Connectors.AlraVia.eDocs.Rest.UI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using AlraVia.eDocs.RestApi;
using System.Reflection;
using PriraTor.Connectors.Sdk;
namespace PriraTor.Connectors.AlraVia.eDocs.Rest.Client
{
    public class Connector : IConnector, IConnectionTestFeature
    {
        #region Setting Keys
        /// <summary>
        /// Keys of the connection settings, declared in SettingDefinitions and read in
        /// InternalGetOrCreateClient.
        /// </summary>
        private const string SERVICE_URL = "ServiceUrl";
        private const string LIBRARY = "Library";
        private const string USER_ID = "UserId";
        private const string PASSWORD = "Password";
        #endregion
        
        public string Id => "AlraVia.eDocs.Rest";

        public string DisplayName => "AlraVia eDOCS (REST API)";

        public string Description => "Connector for AlraVia eDOCS DM REST API";

        public ActionResult Heartbeat(IBasicContext context)
        {
            return ActionResult.OK;
        }

        public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
        {
            // Adds the shared UI services to the service collection when the connector loads.
            service_collection.AddSharedUI();
            return ActionResult.OK;
        }

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each factory passes this connector, so all providers build clients the same way; the
            // two IKfiBrowse providers are told apart by their action ids.
            actions.RegisterType<Sdk.Client.Actions.IJobImportDocument, JobImportDocumentProvider>(() => new(this), new ActionDescription("ImportDocument", "Import Document", "Import a document for processing."));
            actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, ColumnValueBrowseProvider>(() => new(this), new ActionDescription("BrowseColumnValues", "Browse for Column Value", "Browse a column's value list."));
            actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, FolderBrowseProvider>(() => new(this), new ActionDescription("BrowseDocumentsAndFolders", "Browse for Folder or Document", "Browse for a folder or document."));
            actions.RegisterType<Sdk.Client.Actions.IAsyncUploadDocument, UploadDocumentProvider>(() => new(this), new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
        }

        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(SERVICE_URL, "Service URL", "The base address of the eDOCS DM REST API (i.e. http://edocs:8000/).", ConnectorTextBoxValidations.None);
            setting_definitions.AddTextSetting(LIBRARY, LIBRARY, $"Enter the name of the eDocs DM Library", ConnectorTextBoxValidations.None);
            // The default User ID is a placeholder, turned into the real value by
            // context.ReplacePlaceholders when connecting.
            setting_definitions.AddTextSetting(USER_ID, "User ID", $"Enter the User ID to access the eDocs DM Library", ConnectorTextBoxValidations.None, "<<(Operator Name)>>");
            setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, $"Enter the password to access the eDocs DM Library");
            return true;
        }

        /// <summary>
        /// Copies the client from the internal routine and logs its failure message as a user
        /// error. The client is null whenever false is returned, because every failure path of the
        /// internal routine returns null.
        /// </summary>
        internal bool GetOrCreateClient(IContext context, ISettings connection_settings, out EdocsClient? edocs_client)
        {
            var (success, failure_message, edocs_client_result) = InternalGetOrCreateClient(context, connection_settings);
            edocs_client = edocs_client_result;
            if (!success)
            {
                context.LogUserErrorMessage(failure_message);
            }
            return success;
        }

        /// <summary>
        /// Create the client.
        /// Note this is returning EdocsClient and not Task
        /// So, we are assuming client has been created and connected to or exception has been thrown
        /// </summary>
        private (bool is_success, string? failure_message, EdocsClient? edocs_client) InternalGetOrCreateClient(IContext context, ISettings connection_settings)
        {
            // Checks run in order: service URL, then library name, then connect, then token. Each
            // check returns a failure tuple with a message instead of throwing.
            var logger = context.Logger;
            EdocsClient? edocs_client = null;

            try
            {
                // Build Client
                if (!Uri.TryCreate(connection_settings[SERVICE_URL].Value ?? string.Empty, UriKind.Absolute, out var base_uri))
                {
                    logger.LogWarning("Service URL is not valid.");
                    return (false, $"Service URL is not valid.", null);
                }

                // Trimming the trailing slash means a base written with or without one gives a
                // single slash before edocsapi/v1.0/, and any path in the base is kept in front of
                // it.
                var pdf_service_uri = new Uri($"{base_uri.ToString().TrimEnd('/')}/edocsapi/v1.0/");
                var client_configuration = new ClientConfiguration(pdf_service_uri);


                // Connect to client
                if (string.IsNullOrEmpty(connection_settings[LIBRARY].Value))
                {
                    logger.LogWarning("Library name is required.");
                    return (false, "Library name is required.", null);
                }

                var library = connection_settings[LIBRARY].Value;

                var auth_data = new ConnectData()
                {
                    Library = library,
                    UserId = context.ReplacePlaceholders(connection_settings[USER_ID].Value!),
                    Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value!, new() { IncludeSecurePlaceholders = true })
                };

                edocs_client = new EdocsClient(client_configuration, logger);

                logger.LogInformation($"Connecting to server");

                // The method is synchronous, so it blocks on the async connect call.
                var response = edocs_client.ConnectPostAsync(library!, auth_data).GetAwaiter().GetResult();

                logger.LogInformation($"Connected to library {library}");
                // The X-DM-DST header of the connect response carries the session token; without
                // it the connect counts as a failure.
                if (!response.Headers.TryGetValue("X-DM-DST", out var authentication_token))
                {
                    logger.LogWarning("DST not found in connect response");
                    return (false, $"DST not found in connect response", null);
                }

                edocs_client.SetAuthenticationToken(authentication_token);
                // The full connect response is kept on the client as ConnectionInfo.
                edocs_client.ConnectionInfo = response;

                return (true, string.Empty, edocs_client);
            }
            catch (SwaggerException<Error> ex)
            {
                logger.LogWarning(ex, ex.ToString());
                edocs_client?.Dispose();
                string? error_message = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorResponse>(ex.Response)?.Error?.Message;
                if (string.IsNullOrEmpty(error_message))
                {
                    error_message = ex.Message;
                }
                return (false, error_message, null);
            }
            catch (Exception ex)
            {
                logger.LogWarning(ex, ex.ToString());
                edocs_client?.Dispose();
                edocs_client = null;
                // For any other failure, the whole exception text, stack trace included, becomes
                // the user message.
                return (false, $"{ex.ToString()}", null);
            }
        }

        public ActionResult Unload(IBasicContext context)
        {
            return ActionResult.OK;
        }

        /// <summary>
        /// A connection counts as good only when the client is built and the library listing
        /// returns non-null. Cancellation is rethrown, other exceptions become a failure with their
        /// message, and the finally block disposes whatever client was created.
        /// </summary>
        public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
        {
            EdocsClient? client = null;
            try
            {
                var (is_success, failure_message, edocs_client) = InternalGetOrCreateClient(context, connection_settings);
                client = edocs_client!;
                if (!is_success)
                {
                    return (false, failure_message!);
                }
                return (await client.LibrariesGetAsync(cancellation_token).ConfigureAwait(false) != null, string.Empty);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
            finally
            {
                client?.Dispose();
            }
        }

        public string? DocumentationPath => $"https://docs.scanconnect.example/desktop-server/{Version.Major}.{Version.Minor}/alravia-edocs-rest-api";

        /// <summary>
        /// Read once from the connector assembly's name and cached in a static property.
        /// </summary>
        private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;
    }
}
