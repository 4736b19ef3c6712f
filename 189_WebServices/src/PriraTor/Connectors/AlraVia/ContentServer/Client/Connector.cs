/*
 * Implements a connector that registers the Content Server actions, declares the connection
 * settings, and turns those settings into an authenticated Content Server client.
 * InternalCreateClientAsync maps the setting values to SessionParameters, resolves placeholders
 * and applies any endpoint overrides. It then either reuses the cached session, when the
 * parameters are equal and the session has not expired, or invalidates it, optionally shows a
 * logon dialog, authenticates a new session and caches it on success. CreateClientAsync and
 * TestConnection both call that method; the first shows failures to the user, and the second
 * returns them together with the result of a current-user request.
 */
using PriraTor.Connectors.AlraVia.ContentServer.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.UI.WinForms;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.AlraVia.ContentServer.Client;

public partial class Connector : IConnector, IConnectionTestFeature
{
    public string Id => "AlraVia.ContentServer";

    public string DisplayName => "AlraVia Content Server";

    public string Description => "Connector for AlraVia Content Server using Content Web Services";

    private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;
    public string DocumentationPath { get; } = $"https://docs.product.example/desktop-server/{Version.Major}.{Version.Minor}/alravia-content-suite";

    /// <summary>
    /// Setting keys used both to declare the settings in SettingDefinitions and to read them back
    /// in InternalCreateClientAsync; sharing one constant keeps the two sides identical.
    /// </summary>
    private const string SERVER_ADDRESS = "ServerAddress";
    private const string USERNAME = "Username";
    private const string PASSWORD = "Password";
    private const string IMPERSONATE_USER = "ImpersonateUser";
    private const string AUTHENTICATION_MODE = "AuthenticationMode";
    private const string OTDS_SERVICE_URL = "OTDSServiceUrl";
    private const string SERVER_VERSION = "ServerVersion";
    private const string USE_RECORDS_MANAGEMENT = "UseRecordsManagement";
    private const string USE_SECURITY_CLEARANCE = "UseSecurityClearance";
    private const string AUTHENTICATION_ENDPOINT_SUFFIX = "AuthenticationEndpointSuffix";
    private const string DIRECTORY_SERVICES_ENDPOINT_SUFFIX = "OTDirectoryServicesEndpointSuffix";
    private const string CONTENT_SERVICE_ENDPOINT_SUFFIX = "ContentServiceEndpointSuffix";
    private const string DOCUMENT_MANAGEMENT_ENDPOINT_SUFFIX = "DocumentManagementEndpointSuffix";
    private const string MEMBER_SERVICE_ENDPOINT_SUFFIX = "MemberServiceEndpointSuffix";
    private const string WORKFLOW_SERVICE_ENDPOINT_SUFFIX = "WorkflowServiceEndpointSuffix";
    private const string RECORDS_MANAGEMENT_ENDPOINT_SUFFIX = "RecordsManagementEndpointSuffix";
    private const string SECURITY_CLEARANCE_ENDPOINT_SUFFIX = "SecurityManagementEndpointSuffix";
    /// <summary>
    /// Display strings for the authentication list; AuthenticationTypeFromName matches them
    /// exactly, so any entry added to AUTHENTICATION_TYPES also needs a case there or it throws
    /// NotSupportedException.
    /// </summary>
    private const string CREDENTIALS_AUTHENTICATION = "Credentials";
    private const string WINDOWS_AUTHENTICATION = "Windows Authentication";
    private const string ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION = "AlraVia Directory Services";
    /// <summary>
    /// Version names offered in the Server Version list; ServerVersionFromName maps them to a
    /// web-service family and throws for any name without a case.
    /// </summary>
    private const string SERVER_VERSION_970 = "V9.7.0";
    private const string SERVER_VERSION_971 = "V9.7.1";
    private const string SERVER_VERSION_100 = "V10.0";
    private const string SERVER_VERSION_105 = "V10.5";

    /// <summary>
    /// Choices for the two list settings; their order is the order offered to the user.
    /// </summary>
    private readonly string[] AUTHENTICATION_TYPES = { CREDENTIALS_AUTHENTICATION, WINDOWS_AUTHENTICATION, ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION };
    private readonly string[] SERVER_VERSIONS = { SERVER_VERSION_970, SERVER_VERSION_971, SERVER_VERSION_100, SERVER_VERSION_105 };

    /// <summary>
    /// Last successfully authenticated session, shared by every client this connector instance
    /// creates; it is set only after authentication succeeds and is invalidated and cleared
    /// whenever a request does not match it or it has expired.
    /// </summary>
    private Session _currentSession = null;

    /// <summary>
    /// Each factory passes this connector instance to the action, so all actions are built against
    /// the same connector and its cached session.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<IJobImportDocument, JobImportDocument>(() => new JobImportDocument(this), new ActionDescription("ImportDocument", "Import Document", "Import a document."));
        actions.RegisterType<IJobOutputDocument, JobOutputDocument>(() => new JobOutputDocument(this), new ActionDescription("OutputDocument", "Save Document", "Save a new document or revision."));

        // The browse actions all register under IKfiBrowse and are told apart only by the id in
        // their ActionDescription.
        actions.RegisterType<IKfiBrowse, KfiBrowseCategories>(() => new KfiBrowseCategories(this), new ActionDescription("BrowseCategories", "Browse for Category", "Browse for a Category."));
        actions.RegisterType<IKfiBrowse, KfiBrowseCategoryAttributeValues>(() => new KfiBrowseCategoryAttributeValues(this), new ActionDescription("BrowseCategoryAttributeValues", "Select a Category Attribute Value", "Select an item from a Category Attribute's values list."));
        actions.RegisterType<IKfiBrowse, KfiBrowseClassifications>(() => new KfiBrowseClassifications(this), new ActionDescription("BrowseClassifications", "Browse for Classification", "Browse for a Classification (requires Records Management module)."));
        actions.RegisterType<IKfiBrowse, KfiBrowseDocumentsAndFolders>(() => new KfiBrowseDocumentsAndFolders(this), new ActionDescription("BrowseDocumentsAndFolders", "Browse for a Document or Folder", "Browse for a Document or Folder."));
        actions.RegisterType<IKfiBrowse, KfiBrowseMembers>(() => new KfiBrowseMembers(this), new ActionDescription("BrowseMembers", "Browse for User or Group", "Browse for a User or Group."));
        actions.RegisterType<IKfiBrowse, KfiBrowseSecurityLevel>(() => new KfiBrowseSecurityLevel(this), new ActionDescription("BrowseSecurityLevels", "Select a Security Level", "Select a Security Level (requires Security Clearance module)."));
        actions.RegisterType<IKfiBrowse, KfiBrowseSupplementalMarkings>(() => new KfiBrowseSupplementalMarkings(this), new ActionDescription("BrowseSupplementalMarkings", "Select a Supplemental Marking", "Select a Supplemental Marking (requires Security Clearance module)."));
        actions.RegisterType<IKfiBrowse, KfiBrowseWorkflows>(() => new KfiBrowseWorkflows(this), new ActionDescription("BrowseWorkflows", "Browse for a Workflow", "Browse for a Workflow."));

        actions.RegisterType<IAsyncUploadDocument, UploadDocument>(() => new UploadDocument(this), new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
    }

    /// <summary>
    /// Defaults are blank text fields, Credentials mode and V10.5; blank endpoint suffixes mean the
    /// SessionParameters defaults are kept, because InternalCreateClientAsync overrides only
    /// non-empty values.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(SERVER_ADDRESS, "Server Address", "Specify the IP address or name of the server.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(USERNAME, "User Name", "Specify the logon name to be used for connecting to the server, or leave blank to prompt for logon credentials.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddPasswordSetting(PASSWORD, "Password", "Specify the logon password to be used for connecting to the server.", "");
        setting_definitions.AddTextSetting(IMPERSONATE_USER, "Impersonate User", "Impersonate another user.", ConnectorTextBoxValidations.None, "");

        setting_definitions.AddListSetting(AUTHENTICATION_MODE, "Authentication Mode", "Select the mode to use when authenticating with the server.", ConnectorEditModes.List, CREDENTIALS_AUTHENTICATION, AUTHENTICATION_TYPES);
        // Read only when the authentication mode is the directory services mode; it must then
        // parse as an absolute URI.
        setting_definitions.AddTextSetting(OTDS_SERVICE_URL, "OTDS Service Url", "Enter the AlraVia Directory Services host and port (i.e. http://localhost:8080/) or service url (i.e. http://localhost:8080/otdsws/services/Authentication).", ConnectorTextBoxValidations.None, "");

        setting_definitions.AddListSetting(SERVER_VERSION, "Server Version", "Select the version of the server.", ConnectorEditModes.List, SERVER_VERSION_105, SERVER_VERSIONS);
        setting_definitions.AddCheckBoxSetting(USE_RECORDS_MANAGEMENT, "Records Management", "Enable Records Management module support.", "true", "false", true);
        setting_definitions.AddCheckBoxSetting(USE_SECURITY_CLEARANCE, "Security Clearance", "Enable Security Clearance module support.", "true", "false", true);

        setting_definitions.AddTextSetting(AUTHENTICATION_ENDPOINT_SUFFIX, "Authentication Endpoint Suffix", "Override the Authentication endpoint suffix, or leave blank to use the default.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(DIRECTORY_SERVICES_ENDPOINT_SUFFIX, "AlraVia Directory Services Endpoint Suffix", "Override the Directory Services endpoint suffix, or leave blank to use the default.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(CONTENT_SERVICE_ENDPOINT_SUFFIX, "Content Service Endpoint Suffix", "Override the Content Service endpoint suffix, or leave blank to use the default.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(DOCUMENT_MANAGEMENT_ENDPOINT_SUFFIX, "Document Management Endpoint Suffix", "Override the Document Management endpoint suffix, or leave blank to use the default.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(MEMBER_SERVICE_ENDPOINT_SUFFIX, "Member Service Endpoint Suffix", "Override the Member Service endpoint suffix, or leave blank to use the default.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(WORKFLOW_SERVICE_ENDPOINT_SUFFIX, "Workflow Service Endpoint Suffix", "Override the Workflow Service endpoint suffix, or leave blank to use the default.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(RECORDS_MANAGEMENT_ENDPOINT_SUFFIX, "Records Management Endpoint Suffix", "Override the Records Management endpoint suffix, or leave blank to use the default.", ConnectorTextBoxValidations.None, "");
        setting_definitions.AddTextSetting(SECURITY_CLEARANCE_ENDPOINT_SUFFIX, "Security Clearance Endpoint Suffix", "Override the Security Clearance endpoint suffix, or leave blank to use the default.", ConnectorTextBoxValidations.None, "");
        return true;
    }

    /// <summary>
    /// Public entry used by actions: any result other than Success or Cancel has its error text
    /// sent to LogUserErrorMessage, and the text is dropped from the returned tuple, so callers
    /// only see the result and a client that is default unless it succeeded.
    /// </summary>
    public async Task<(ActionResult result, IContentServerClient content_server_client)> CreateClientAsync(IContext context, ISettings connection_settings)
    {
        var (result, error, content_server_client) = await InternalCreateClientAsync(context, connection_settings).ConfigureAwait(false);
        if (result != ActionResult.Cancel && result != ActionResult.Success)
        {
            context.LogUserErrorMessage(error);
        }
        return (result, content_server_client);
    }

    /// <summary>
    /// Returns the error text instead of showing it, so TestConnection can hand it back as the test
    /// message; every exception, including NotSupportedException from the two name mappings, ends
    /// in the outer catch as an Error result.
    /// </summary>
    public async Task<(ActionResult result, string error, IContentServerClient content_server_client)> InternalCreateClientAsync(IContext context, ISettings connection_settings)
    {
        try
        {
            // Mapped first, so an unrecognised version stops the whole call before the address is
            // checked.
            var server_version = ServerVersionFromName(connection_settings[SERVER_VERSION].Value);
            if (!Uri.TryCreate(connection_settings[SERVER_ADDRESS].Value ?? "", UriKind.Absolute, out var server_address))
            {
                context.Logger.LogWarning($"A valid Server Address is required. Value='{server_address}'");
                return (ActionResult.Error, $"A valid Server Address is required. Value='{server_address}'", default);
            }
            var session_parameters = new SessionParameters(server_version);

            session_parameters.ServerAddress = server_address;
            session_parameters.AuthenticationType = AuthenticationTypeFromName(connection_settings[AUTHENTICATION_MODE].Value);
            // Placeholders are resolved before the cache comparison, so two runs whose
            // placeholders resolve to different users do not share a session; only the password
            // resolution includes secure placeholders.
            session_parameters.Username = context.ReplacePlaceholders(connection_settings[USERNAME].Value);
            session_parameters.Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value, new ReplacePlaceholderOptions() { IncludeSecurePlaceholders = true });
            session_parameters.ImpersonateUser = context.ReplacePlaceholders(connection_settings[IMPERSONATE_USER].Value);
            session_parameters.UseRecordsManagement = connection_settings[USE_RECORDS_MANAGEMENT].Checked;
            session_parameters.UseSecurityClearance = connection_settings[USE_SECURITY_CLEARANCE].Checked;
            // Each override is cast from the string with the library's ServiceEndpointSuffix
            // conversion and applied only when the setting is non-empty.
            if (!string.IsNullOrEmpty(connection_settings[AUTHENTICATION_ENDPOINT_SUFFIX].Value))
            {
                session_parameters.AuthenticationEndpointSuffix = (ServiceEndpointSuffix)connection_settings[AUTHENTICATION_ENDPOINT_SUFFIX].Value;
            }
            if (!string.IsNullOrEmpty(connection_settings[DIRECTORY_SERVICES_ENDPOINT_SUFFIX].Value))
            {
                session_parameters.OTDirectoryServicesEndpointSuffix = (ServiceEndpointSuffix)connection_settings[DIRECTORY_SERVICES_ENDPOINT_SUFFIX].Value;
            }
            if (!string.IsNullOrEmpty(connection_settings[CONTENT_SERVICE_ENDPOINT_SUFFIX].Value))
            {
                session_parameters.ContentServiceEndpointSuffix = (ServiceEndpointSuffix)connection_settings[CONTENT_SERVICE_ENDPOINT_SUFFIX].Value;
            }
            if (!string.IsNullOrEmpty(connection_settings[DOCUMENT_MANAGEMENT_ENDPOINT_SUFFIX].Value))
            {
                session_parameters.DocumentManagementEndpointSuffix = (ServiceEndpointSuffix)connection_settings[DOCUMENT_MANAGEMENT_ENDPOINT_SUFFIX].Value;
            }
            if (!string.IsNullOrEmpty(connection_settings[MEMBER_SERVICE_ENDPOINT_SUFFIX].Value))
            {
                session_parameters.MemberServiceEndpointSuffix = (ServiceEndpointSuffix)connection_settings[MEMBER_SERVICE_ENDPOINT_SUFFIX].Value;
            }
            if (!string.IsNullOrEmpty(connection_settings[WORKFLOW_SERVICE_ENDPOINT_SUFFIX].Value))
            {
                session_parameters.WorkflowServiceEndpointSuffix = (ServiceEndpointSuffix)connection_settings[WORKFLOW_SERVICE_ENDPOINT_SUFFIX].Value;
            }
            if (!string.IsNullOrEmpty(connection_settings[RECORDS_MANAGEMENT_ENDPOINT_SUFFIX].Value))
            {
                session_parameters.RecordsManagementEndpointSuffix = (ServiceEndpointSuffix)connection_settings[RECORDS_MANAGEMENT_ENDPOINT_SUFFIX].Value;
            }
            if (!string.IsNullOrEmpty(connection_settings[SECURITY_CLEARANCE_ENDPOINT_SUFFIX].Value))
            {
                session_parameters.SecurityClearanceEndpointSuffix = (ServiceEndpointSuffix)connection_settings[SECURITY_CLEARANCE_ENDPOINT_SUFFIX].Value;
            }
            // Credentials and directory-services modes ask for a logon dialog when the resolved
            // username is empty; the Windows mode sets nothing here.
            switch (session_parameters.AuthenticationType)
            {
                case AuthenticationTypes.Credentials:
                    session_parameters.UseLoginPrompt = string.IsNullOrEmpty(session_parameters.Username);
                    break;
                case AuthenticationTypes.AlraViaDirectoryServices:
                    // An invalid directory service URL returns Error before the cached session is
                    // examined, so a bad setting leaves an existing session untouched.
                    if (!Uri.TryCreate(connection_settings[OTDS_SERVICE_URL].Value ?? "", UriKind.Absolute, out var otds_service_url))
                    {
                        context.Logger.LogWarning($"A valid Serice Url is required for AlraVia Directory Services. Value='{otds_service_url}'");
                        return (ActionResult.Error, $"A valid Serice Url is required for AlraVia Directory Services. Value='{otds_service_url}'", default);
                    }
                    session_parameters.OtdsServiceUrl = otds_service_url;
                    session_parameters.UseLoginPrompt = string.IsNullOrEmpty(session_parameters.Username);
                    break;
            }
            // Reuse needs both EqualTo on the fully built parameters and an unexpired session; a
            // reused session gets a new client object wrapped around it, with no new
            // authentication.
            if (_currentSession != null)
            {
                // An exception thrown while comparing or checking expiry is only logged and
                // treated as a mismatch, so control falls through to invalidation.
                try
                {
                    if (_currentSession.SessionParameters.EqualTo(session_parameters) && !_currentSession.HasExpired)
                    {
                        context.Logger.LogInformation($"Using existing connection with server {_currentSession.SessionParameters.ServerAddress}");
                        var existing_client = new Library.Cws.ContentServerClient(context.Logger, _currentSession);
                        return (ActionResult.Success, string.Empty, existing_client);
                    }
                }
                catch (Exception exception)
                {
                    context.Logger.LogWarning(exception, exception.ToString());
                }
                // Any session not reused is invalidated and cleared before the new attempt, so if
                // that attempt fails no session stays cached.
                _currentSession.Invalidate();
                _currentSession = null;
            }
            if (session_parameters.UseLoginPrompt)
            {
                // Modal WinForms dialog, disposed by the using block; the username and password
                // start empty and are filled by the dialog through ref.
                using (var login = new LogonPrompt_Form())
                {
                    var username = "";
                    var password = "";
                    if (login.ShowDialog("Logon Prompt", ref username, ref password) == System.Windows.Forms.DialogResult.OK)
                    {
                        session_parameters.Username = username;
                        session_parameters.Password = password;
                        session_parameters.UseLoginPrompt = true;
                    }
                    else
                    {
                        context.Logger.LogInformation($"User cancelled login prompt");
                        // Cancel skips authentication altogether; CreateClientAsync does not
                        // report it as a user error, and TestConnection turns it into
                        // OperationCanceledException.
                        return (ActionResult.Cancel, "User cancelled login prompt", default);
                    }
                }
            }
            // The session is cached only when authentication succeeds; a failed attempt returns
            // the server's error message and leaves _currentSession null.
            var session = new Session(session_parameters);
            var client = new Library.Cws.ContentServerClient(context.Logger, session);
            var authentication_result = await client.AuthenticateAsync().ConfigureAwait(false);
            if (authentication_result.Success)
            {
                _currentSession = session;
                return (ActionResult.Success, string.Empty, client);
            }
            return (ActionResult.Error, authentication_result.ErrorMessage, default);
        }
        catch (Exception exception)
        {
            // Full exception text, stack trace included, is returned as the error, and
            // CreateClientAsync then shows it to the user.
            context.Logger.LogWarning(exception, exception.ToString());
            return (ActionResult.Error, exception.ToString(), default);
        }
    }

    /// <summary>
    /// Maps the Server Version setting to the web-service family. Each offered version has a
    /// mapping, and any other value throws.
    /// </summary>
    private static ServerVersions ServerVersionFromName(string input_value)
    {
        // Example: "V9.7.1" and "V10.0" both map to EnterpriseWebServices, while "V10.5" maps to
        // ContentWebServices.
        switch (input_value)
        {
            case SERVER_VERSION_970:
            case SERVER_VERSION_971:
            case SERVER_VERSION_100: return ServerVersions.EnterpriseWebServices;
            case SERVER_VERSION_105: return ServerVersions.ContentWebServices;
        }
        throw new NotSupportedException($"Server version {input_value} not supported.");
    }

    /// <summary>
    /// Exact, case-sensitive match on the display strings, so "credentials" in lower case throws
    /// NotSupportedException and InternalCreateClientAsync reports it as an Error result.
    /// </summary>
    private static AuthenticationTypes AuthenticationTypeFromName(string input_value)
    {
        switch (input_value)
        {
            case CREDENTIALS_AUTHENTICATION:
                return AuthenticationTypes.Credentials;
            case WINDOWS_AUTHENTICATION:
                return AuthenticationTypes.Windows;
            case ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION:
                return AuthenticationTypes.AlraViaDirectoryServices;
        }
        throw new NotSupportedException($"Authentication type {input_value} not supported.");
    }

    /// <summary>
    /// Always reports Success without contacting the server or checking the cached session.
    /// </summary>
    public ActionResult Heartbeat(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <summary>
    /// Registers the shared UI services into the host's service collection; nothing else is
    /// prepared at load time.
    /// </summary>
    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
        service_collection.AddSharedUI();
        return ActionResult.Success;
    }

    /// <summary>
    /// Returns Success without touching the cached session.
    /// </summary>
    public ActionResult Unload(IBasicContext context)
    {
        return ActionResult.Success;
    }

    /// <summary>
    /// Builds the client through InternalCreateClientAsync, so a successful test also caches its
    /// session, and a later CreateClientAsync with identical settings can reuse it while it has not
    /// expired.
    /// </summary>
    public async Task<(bool state, string message)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
    {
        try
        {
            var (result, error, content_server_client) = await InternalCreateClientAsync(context, connection_settings).ConfigureAwait(false);
            if (result == ActionResult.Cancel)
            {
                // Converting Cancel into an exception lets the caller tell a dismissed logon
                // dialog apart from a failed test.
                throw new OperationCanceledException(error);
            }
            if (result != ActionResult.Success)
            {
                return (false, error);
            }
            // The current-user request is a real round trip over the authenticated client; its
            // success flag and error message become the test result.
            var user_info_result = await content_server_client.GetCurrentUserAsync().ConfigureAwait(false);
            return (user_info_result.Success, user_info_result.ErrorMessage);
        }
        catch (OperationCanceledException)
        {
            // Rethrown here so the general catch below does not turn cancellation into a failed
            // test.
            throw;
        }
        catch (Exception exception)
        {
            // Other exceptions give a failed test with only the exception message, unlike
            // InternalCreateClientAsync, which returns the full exception text.
            return (false, exception.Message);
        }
    }
}
