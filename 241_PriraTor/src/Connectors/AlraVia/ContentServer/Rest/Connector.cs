/*
 * Registers the connector's browse, import and upload actions, defines its connection settings,
 * and turns those settings into authenticated AlraVia Content Server API clients. Settings are
 * read and checked in ReadConnectionOptions: the server address is validated, placeholders are
 * replaced, the user is prompted when credentials are blank, and the authentication method is
 * parsed. CreateAuthenticationHandler then builds a ticket handler for the chosen method, and an
 * ApiClientFactory wraps it in either a base client or a records-management client. The public
 * Create* methods report failures to the user, while TestConnection uses the internal variant and
 * probes the server by fetching the current user. The edit-time visibility of the OTDS and Domain
 * settings follows the selected authentication method through two event handlers attached in
 * SettingDefinitions.
 */
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using PriraTor.Connectors.AlraVia.ContentServer.Rest.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Rest.UI.WinForms;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Extensions;

using AlraVia.ContentServer.Rest.Api.Clients;
using AlraVia.ContentServer.Rest.Api.Models.Base;
using AlraVia.ContentServer.Rest.Api.Otds;

using System;
using System.Reflection;
using System.Windows.Forms;

namespace PriraTor.Connectors.AlraVia.ContentServer.Rest
{
    /// <summary>
    /// AlraVia Content Server connector.
    /// </summary>
    public class Connector : Client.IConnector, Client.IConnectionTestFeature
    {
        /// <summary>
        /// The order of these values is the order of the authentication drop-down. Each entry must
        /// match an arm of AuthenticationTypeFromName exactly, or selecting it makes client
        /// creation throw NotSupportedException.
        /// </summary>
        private readonly string[] AUTHENTICATION_METHODS = { CREDENTIALS_AUTHENTICATION, ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION };

        public Connector()
        {
        }

        /// <summary>
        /// Read once per process from the name of the assembly that contains Connector.
        /// </summary>
        private static System.Version Version { get; } = typeof(Connector).Assembly.GetName().Version;
        public string Id => "AlraVia.ContentServer.Rest";
        public string DisplayName => "AlraVia Content Server REST";
        public string Description => "Connector for AlraVia Content Server using REST API";
        public string DocumentationPath => null; // no documentation path available

        /// <summary>
        /// Register connector actions.
        /// </summary>
        /// <param name="context">Execution context.</param>
        /// <param name="actions"></param>
        public void RegisterActions(Client.IBasicContext context, Client.IConnectorActions actions)
        {
            // Each factory lambda captures this connector, so every action instance can build its
            // API clients through the Create* methods below. Several actions share the IKfiBrowse
            // interface and are told apart only by the id in their ActionDescription.
            actions.RegisterType<Client.Actions.IJobImportDocument, Actions.JobImportDocument>(create: () => new Actions.JobImportDocument(this),
                new ActionDescription("ImportDocument", "Import Document", "Import a document."));
            actions.RegisterType<Client.Actions.IKfiBrowse, Actions.KfiBrowseCategories>(create: () => new Actions.KfiBrowseCategories(this),
                new ActionDescription("BrowseCategories", "Browse for Category", "Browse for a Category."));
            actions.RegisterType<Client.Actions.IKfiBrowse, Actions.KfiBrowseCategoryAttributeValues>(create: () => new Actions.KfiBrowseCategoryAttributeValues(this),
                 new ActionDescription("BrowseCategoryAttributeValues", "Select a Category Attribute Value", "Select an item from a Category Attribute's values list."));
            actions.RegisterType<Client.Actions.IKfiBrowse, Actions.KfiBrowseClassifications>(create: () => new Actions.KfiBrowseClassifications(this),
                new ActionDescription("BrowseClassifications", "Browse for Classification", "Browse for a Classification (requires Records Management module)."));
            actions.RegisterType<Client.Actions.IKfiBrowse, Actions.KfiBrowseDocumentsAndFolders>(create: () => new Actions.KfiBrowseDocumentsAndFolders(this),
                new ActionDescription("BrowseDocumentsAndFolders", "Browse for a Document or Folder", "Browse for a Document or Folder."));
            actions.RegisterType<Client.Actions.IKfiBrowse, Actions.KfiBrowseMembers>(create: () => new Actions.KfiBrowseMembers(this),
                new ActionDescription("BrowseMembers", "Browse for User or Group", "Browse for a User or Group."));
            actions.RegisterType<Client.Actions.IKfiBrowse, Actions.KfiBrowseSecurityLevel>(create: () => new Actions.KfiBrowseSecurityLevel(this),
                new ActionDescription("BrowseSecurityLevels", "Select a Security Level", "Select a Security Level (requires Security Clearance module)."));
            actions.RegisterType<Client.Actions.IKfiBrowse, Actions.KfiBrowseSupplementalMarkings>(create: () => new Actions.KfiBrowseSupplementalMarkings(this),
                new ActionDescription("BrowseSupplementalMarkings", "Select a Supplemental Marking", "Select a Supplemental Marking (requires Security Clearance module)."));
            actions.RegisterType<Client.Actions.IKfiBrowse, Actions.KfiBrowseWorkflows>(create: () => new Actions.KfiBrowseWorkflows(this),
                new ActionDescription("BrowseWorkflows", "Browse for a Workflow", "Browse for a Workflow."));

            // Upload is registered under the asynchronous upload interface, not the job interface
            // used by ImportDocument.
            actions.RegisterType<Client.Actions.IAsyncUploadDocument, Actions.UploadDocument>(create: () => new Actions.UploadDocument(this),
                new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
        }

        /// <summary>
        /// Setting ids serve both to define the settings and to look them up through the ISettings
        /// indexer, so a value must stay identical in both places.
        /// </summary>
        const string SERVER_ADDRESS = "ServerAddress";
        const string AUTHENTICATION_METHOD = "AuthenticationMethod";
        const string OTDS_SERVER_ADDRESS = "OtdsServerAddress";
        const string USERNAME = "Username";
        const string PASSWORD = "Password";
        const string DOMAIN = "Domain";
        const string USE_RECORDS_MANAGEMENT = "UseRecordsManagement";
        const string USE_SECURITY_CLEARANCE = "UseSecurityClearance";

        /// <summary>
        /// These display strings are also the stored setting values. UpdateSettingsVisibility and
        /// AuthenticationTypeFromName compare against them, so renaming one changes which saved
        /// values are recognised.
        /// </summary>
        const string CREDENTIALS_AUTHENTICATION = "Credentials";
        const string ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION = "AlraVia Directory Services";

        public bool SettingDefinitions(Client.IContext context, Client.ISettings setting_definitions)
        {
            setting_definitions.AddTextSetting(
                SERVER_ADDRESS,
                "Server Address",
                "The base address of the AlraVia Content Server's REST API (e.g. \"http://otcs.local/OTCS/cs.exe\").");

            // Defaults to Credentials, so a new connection shows Domain and hides the OTDS URL
            // until the method is changed.
            setting_definitions.AddListSetting(AUTHENTICATION_METHOD,
                "Authentication Method",
                "Authenticate requests using this method.",
                connector_edit_mode: Client.ConnectorEditModes.DropDownList,
                value: CREDENTIALS_AUTHENTICATION,
                values: AUTHENTICATION_METHODS);

            setting_definitions.AddTextSetting(
                OTDS_SERVER_ADDRESS,
                "OTDS URL",
                "The base address of the AlraVia Directory Services server (e.g. \"http://otds.local:8080/\").");

            setting_definitions.AddTextSetting(
                USERNAME,
                "User Name",
                "Specify the logon name to be used for connecting to the server, or leave blank to prompt for logon credentials.");

            // The constant doubles as the setting id and its visible label; the same is done for
            // Domain below.
            setting_definitions.AddPasswordSetting(
                PASSWORD,
                PASSWORD,
                "Specify the logon password to be used for connecting to the server."
            );

            setting_definitions.AddTextSetting(
                DOMAIN,
                DOMAIN,
                "Specify the domain to be used for connecting to the server.");

            // Stored as the strings "true" and "false" and checked by default; CreateApiSettings
            // reads it back with true as its fallback.
            setting_definitions.AddCheckBoxSetting(
                USE_RECORDS_MANAGEMENT,
                "Records Management",
                "Enable Records Management module support.",
                checked_value: "true",
                unchecked_value: "false",
                value: true
            );

            setting_definitions.AddCheckBoxSetting(
                USE_SECURITY_CLEARANCE,
                "Security Clearance",
                "Enable Security Clearance module support.",
                checked_value: "true",
                unchecked_value: "false",
                value: true
            );

            // Handlers are attached to the definitions object passed in, so each call to this
            // method adds one more subscription to that object.
            setting_definitions.InitialisedForEdit += OnSettingsInitialised;
            setting_definitions.SettingChanging += OnSettingChanging;

            return true;
        }

        private void OnSettingsInitialised(object sender, Client.SettingsInitialisedEventArgs e)
        {
            // Applies visibility from the stored method when the editor opens, so the form starts
            // consistent with the saved choice.
            UpdateSettingsVisibility(e.ActionSettings, e.ActionSettings[AUTHENTICATION_METHOD].Value);
        }

        private void OnSettingChanging(object sender, Client.SettingChangingEventArgs e)
        {
            // Only a change of authentication method affects visibility. NewValue is used because
            // during SettingChanging the setting still holds the old value.
            if (e.CurrentSetting.Id == AUTHENTICATION_METHOD)
            {
                UpdateSettingsVisibility(e.ConnectionSettings, e.NewValue);
            }
        }

        private static void UpdateSettingsVisibility(Client.ISettings connection_settings, string authentication_method)
        {
            // With "Credentials" Domain is shown and the OTDS URL is hidden, with "AlraVia
            // Directory Services" the reverse applies, and any other value hides both.
            connection_settings[OTDS_SERVER_ADDRESS].Visible = authentication_method == ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION;

            connection_settings[DOMAIN].Visible = authentication_method == CREDENTIALS_AUTHENTICATION;
        }

        /// <summary>
        /// Both module flags pass true as the fallback to ValueAsBoolean, matching the checked
        /// default of the two check boxes.
        /// </summary>
        public ApiSettings CreateApiSettings(Client.IContext context, Client.ISettings connection_settings) => new()
        {
            UseRecordsManagement = connection_settings[USE_RECORDS_MANAGEMENT].ValueAsBoolean(true),
            UseSecurityClearance = connection_settings[USE_SECURITY_CLEARANCE].ValueAsBoolean(true),
        };

        public (Client.ActionResult result, IContentServerClient api_client) CreateBaseApiClient(Client.IContext context, Client.ISettings connection_settings)
        {
            var (action_result, error_message, api_client) = InternalCreateBaseApiClient(context, connection_settings);

            // Cancel is excluded because it means the user dismissed the logon prompt; any other
            // non-success result shows its message to the user. The returned client is default
            // unless the result is Success.
            if (action_result is not Client.ActionResult.Success and not Client.ActionResult.Cancel)
            {
                context.LogUserErrorMessage(error_message);
            }

            return (action_result, api_client);
        }

        /// <summary>
        /// Any exception is logged as a warning and turned into Failed with the full exception
        /// text, including the NotSupportedException from an unknown authentication method.
        /// </summary>
        public (Client.ActionResult result, string error_message, IContentServerClient api_client) InternalCreateBaseApiClient(Client.IContext context, Client.ISettings connection_settings)
        {
            try
            {
                var (action_result, error_message, connection_options) = ReadConnectionOptions(context, connection_settings);
                if (action_result is not Client.ActionResult.Success)
                {
                    return (action_result, error_message, default);
                }

                // A new factory is created on each call and uses the context's logger.
                var api_client = new ApiClientFactory(context.Logger);

                var authentication_handler = CreateAuthenticationHandler(api_client, connection_options);
                var content_server_client = api_client.CreateBaseApiClient(connection_options.ServerAddress, authentication_handler);
                return (Client.ActionResult.Success, string.Empty, content_server_client);
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return (Client.ActionResult.Failed, e.ToString(), default);
            }
        }

        /// <summary>
        /// Same flow as CreateBaseApiClient, but yields a records-management client.
        /// </summary>
        public (Client.ActionResult result, IRecordsManagementClient api_client) CreateEcmApiClient(Client.IContext context, Client.ISettings connection_settings)
        {
            var (action_result, error_message, api_client) = InternalCreateEcmApiClient(context, connection_settings);

            if (action_result is not Client.ActionResult.Success and not Client.ActionResult.Cancel)
            {
                context.LogUserErrorMessage(error_message);
            }

            return (action_result, api_client);
        }

        public (Client.ActionResult result, string error_message, IRecordsManagementClient api_client) InternalCreateEcmApiClient(Client.IContext context, Client.ISettings connection_settings)
        {
            try
            {
                var (action_result, error_message, connection_options) = ReadConnectionOptions(context, connection_settings);
                if (action_result is not Client.ActionResult.Success)
                {
                    return (action_result, error_message, default);
                }

                var api_client = new ApiClientFactory(context.Logger);

                var authentication_handler = CreateAuthenticationHandler(api_client, connection_options);
                // Only this call differs from InternalCreateBaseApiClient; it produces the
                // records-management client from the same address and handler.
                var content_server_client = api_client.CreateEcmApiClient(connection_options.ServerAddress, authentication_handler);
                return (Client.ActionResult.Success, string.Empty, content_server_client);
            }
            catch (Exception e)
            {
                context.Logger.LogWarning(e, e.ToString());
                return (Client.ActionResult.Failed, e.ToString(), default);
            }
        }

        /// <summary>
        /// Common code for reading connection options from settings.
        /// </summary>
        private static (Client.ActionResult result, string error_message, ConnectionOptions connection_options) ReadConnectionOptions(Client.IContext context, Client.ISettings connection_settings)
        {
            // A missing value is treated as "", so the message shows Value=''. A value with no
            // scheme, such as otcs.local/OTCS/cs.exe, is not absolute and is rejected.
            var value = connection_settings[SERVER_ADDRESS].Value ?? "";
            if (!Uri.TryCreate(value, UriKind.Absolute, out var _server_address))
            {
                var message = $"A valid Server Address is required. Value='{value}'";
                context.Logger.LogWarning(message);
                return (Client.ActionResult.Failed, message, default);
            }

            string username = context.ReplacePlaceholders(connection_settings[USERNAME].Value);
            // Only the password expansion includes secure placeholders; username and domain see
            // ordinary placeholders only.
            string password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new Client.ReplacePlaceholderOptions { IncludeSecurePlaceholders = true });
            string domain = context.ReplacePlaceholders(connection_settings[DOMAIN].Value);

            // If either value is blank after expansion, a modal prompt asks for both. Values
            // entered there replace the locals by ref, while the domain is never prompted for.
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(password))
            {
                // The using declaration disposes the form when this block ends, whatever the
                // dialog result.
                using var logon_prompt = new LogonPrompt_Form();
                if (logon_prompt.ShowDialog("Logon Prompt", ref username, ref password) != DialogResult.OK)
                {
                    context.Logger.LogInformation("User cancelled login prompt");
                    // Callers skip user error logging for Cancel, and TestConnection turns it into
                    // an OperationCanceledException.
                    return (Client.ActionResult.Cancel, "User cancelled login prompt", default);
                }
            }

            // Parsed after the prompt, so an unrecognised method throws only once credentials have
            // been collected; the exception surfaces as Failed in the caller's catch.
            var authentication_method = AuthenticationTypeFromName(connection_settings[AUTHENTICATION_METHOD].Value);
            // Stays null for Credentials, where CreateAuthenticationHandler never reads it.
            Uri otds_server_address = null;
            if (authentication_method == AuthenticationMethods.AlraViaDirectoryServices)
            {
                var otds_value = connection_settings[OTDS_SERVER_ADDRESS].Value ?? "";
                if (!Uri.TryCreate(otds_value, UriKind.Absolute, out otds_server_address))
                {
                    var message = $"A valid OTDS Server URL is required. Value='{otds_value}'";
                    context.Logger.LogWarning(message);
                    return (Client.ActionResult.Failed, message, default);
                }
            }

            // The error message is null on success, not the string.Empty the Internal* methods
            // return.
            return (Client.ActionResult.Success, default, new ConnectionOptions
            {
                ServerAddress = _server_address,
                AuthenticationMethod = authentication_method,
                OtdsServerAddress = otds_server_address,
                Domain = domain,
                UserName = username,
                Password = password,
            });
        }

        /// <summary>
        /// Picks the ticket handler for the parsed method; the Content Server address is only used
        /// by the Credentials branch.
        /// </summary>
        private IAuthenticationHandler CreateAuthenticationHandler(ApiClientFactory factory, ConnectionOptions options)
        {
            switch (options.AuthenticationMethod)
            {
                case AuthenticationMethods.Credentials:
                    // Credentials authentication goes to the Content Server itself and is the only
                    // path that passes the domain.
                    return new OtcsTicketAuthenticationHandler(factory.CreateCredentialsAuthenticationClient(new CredentialAuthenticationOptions
                    {
                        BaseAddress = options.ServerAddress,
                        Domain = options.Domain,
                        UserName = options.UserName,
                        Password = options.Password,
                    }));
                case AuthenticationMethods.AlraViaDirectoryServices:
                    return new OtdsTicketAuthenticationHandler(factory.CreateOtdsAuthenticationClient(new OtdsAuthenticationOptions
                    {
                        BaseAddress = new Uri(options.OtdsServerAddress, "otdsws/rest/"),
                        UserName = options.UserName,
                        Password = options.Password,
                    }));
                default:
                    // Any other enum value throws here, and the catch in the Internal* methods
                    // reports it as Failed.
                    throw new NotSupportedException($"Authentication method {options.AuthenticationMethod} is not supported");
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive. A null value matches neither constant and hits the
        /// throwing discard arm.
        /// </summary>
        private static AuthenticationMethods AuthenticationTypeFromName(string input_value) => input_value switch
        {
            CREDENTIALS_AUTHENTICATION => AuthenticationMethods.Credentials,
            ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION => AuthenticationMethods.AlraViaDirectoryServices,
            _ => throw new NotSupportedException("Authentication method " + input_value + " not supported.")
        };

        public Client.ActionResult Heartbeat(Client.IBasicContext context)
        {
            // Always reports success without contacting the server.
            return Client.ActionResult.Success;
        }

        public Client.ActionResult Load(Client.IBasicContext context, Microsoft.Extensions.DependencyInjection.IServiceCollection service_collection)
        {
            // Adds the shared UI services to the collection when the connector loads.
            service_collection.AddSharedUI();

            return Client.ActionResult.Success;
        }

        public Client.ActionResult Unload(Client.IBasicContext context)
        {
            return Client.ActionResult.Success;
        }

        /// <summary>
        /// Uses the internal client builder, so a failure comes back as (false, message) and is not
        /// also logged to the user.
        /// </summary>
        public async System.Threading.Tasks.Task<(bool, string)> TestConnection(Client.IContext context,
            Client.ISettings connection_settings, System.Threading.CancellationToken cancellation_token)
        {
            try
            {
                var (action_result, error_message, api_client) = InternalCreateBaseApiClient(context, connection_settings);

                if (action_result == Client.ActionResult.Cancel)
                {
                    // Turns a cancelled logon prompt into an exception that the catch below
                    // rethrows, so the caller sees a cancellation and not a failed test.
                    throw new OperationCanceledException(error_message);
                }

                if (action_result is not Client.ActionResult.Success)
                {
                    return (false, error_message);
                }

                // Fetching the current user's info serves as the connectivity and authentication
                // probe, and the caller's token can cancel it.
                var sync_response = await api_client
                    .GetCurrentUserInfoAsync(cancellationToken: cancellation_token)
                    .ConfigureAwait(false);
                // The response's own success flag and error message are the test result.
                return (sync_response.Success, sync_response.ErrorMessage);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Any other exception, such as a transport error, is reported as a failed test
                // carrying only the exception message.
                return (false, e.Message);
            }
        }
    }
}
