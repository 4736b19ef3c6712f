/*
 * Builds an authenticated pooled connection to the content server from the connector's saved
 * settings, and exposes that connection to the actions it registers. SettingDefinitions declares
 * the keys that CreateClientAsync later reads. CreateClientAsync turns those settings into
 * SessionParameters, checks the address and the fields each authentication mode needs, takes a
 * connection from one shared lazily built pool, and authenticates it only when its session is not
 * yet authenticated. CheckUserAuth runs that same path synchronously and then asks for the current
 * user to confirm the login works. Unload disposes the pool only if it was ever created.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.AlraVia.ContentServer.Library;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Cws;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using PriraTor.Connectors.AlraVia.ContentServer.Service.Actions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using StatusCodes = PriraTor.Connectors.Sdk.Service.StatusCodes;

namespace PriraTor.Connectors.AlraVia.ContentServer.Service;

public class Connector : IConnector
{
    /// <summary>
    /// Each key constant is used twice: once as the setting name registered in SettingDefinitions
    /// and once as the indexer key read in CreateClientAsync. That shared use keeps the two in
    /// step, and a changed value renames the stored setting.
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

    /// <summary>
    /// These override settings are optional. A blank value leaves the suffix that SessionParameters
    /// already holds.
    /// </summary>
    private const string AUTHENTICATION_ENDPOINT_SUFFIX = "AuthenticationEndpointSuffix";
    private const string DIRECTORY_SERVICES_ENDPOINT_SUFFIX = "OTDirectoryServicesEndpointSuffix";
    private const string CONTENT_SERVICE_ENDPOINT_SUFFIX = "ContentServiceEndpointSuffix";
    private const string DOCUMENT_MANAGEMENT_ENDPOINT_SUFFIX = "DocumentManagementEndpointSuffix";
    private const string MEMBER_SERVICE_ENDPOINT_SUFFIX = "MemberServiceEndpointSuffix";
    private const string WORKFLOW_SERVICE_ENDPOINT_SUFFIX = "WorkflowServiceEndpointSuffix";
    private const string RECORDS_MANAGEMENT_ENDPOINT_SUFFIX = "RecordsManagementEndpointSuffix";
    private const string SECURITY_CLEARANCE_ENDPOINT_SUFFIX = "SecurityManagementEndpointSuffix";

    /// <summary>
    /// AuthenticationTypeFromName matches these display strings exactly. Any other stored value
    /// throws NotSupportedException, which CreateClientAsync catches and returns as an Error status
    /// with the exception message.
    /// </summary>
    private const string CREDENTIALS_AUTHENTICATION = "Credentials";
    private const string WINDOWS_AUTHENTICATION = "Windows Authentication";
    private const string ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION = "AlraVia Directory Services";

    /// <summary>
    /// ServerVersionFromName maps V10.0 to EnterpriseWebServices and V10.5 to ContentWebServices.
    /// </summary>
    private const string SERVER_VERSION_100 = "V10.0";
    private const string SERVER_VERSION_105 = "V10.5";

    /// <summary>
    /// These arrays supply the choices for the two list settings, and their entries are the only
    /// values the converter switches accept.
    /// </summary>
    private readonly string[] AUTHENTICATION_TYPES = { CREDENTIALS_AUTHENTICATION, WINDOWS_AUTHENTICATION, ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION };
    private readonly string[] SERVER_VERSIONS = { SERVER_VERSION_100, SERVER_VERSION_105 };

    /// <summary>
    /// The pool is built on first use, and passing true makes the Lazy thread-safe, so concurrent
    /// first callers share one pool instead of each building their own. Unload checks
    /// IsValueCreated so that unloading never creates a pool just to dispose it.
    /// </summary>
    private readonly Lazy<ConnectionPool> _connectionPool = new(() => new ConnectionPool(50), true);

    public string Id => "AlraVia.ContentServer";                       // Unique ID for this connector. Make sure this is not also listed in the PriraTor Stream `Required-Extensions` setting - otherwise it will have a circular reference.
    public string DisplayName => "AlraVia Content Server";             // A friendly name for this connector
    public string Description => "Connector for AlraVia Content Server using Content Web Services";

    /// <summary>
    /// The heartbeat reports healthy without contacting the server.
    /// </summary>
    public bool Heartbeat(IBasicContext context)
    {
        return true;
    }

    /// <summary>
    /// No services are added to the service collection.
    /// </summary>
    public bool Load(IBasicContext context, IServiceCollection service_collection)
    {
        return true;
    }

    /// <summary>
    /// Each action is registered with a factory delegate that passes this connector in, so every
    /// action built from these registrations holds this instance and its shared pool.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<ILookup, LookupCategoryAttributeValues>(() => new LookupCategoryAttributeValues(this), new ActionDescription("LookupCategoryAttributeValues", "Select a Category Attribute Value", "Select an item from a Category Attribute's values list."));
        actions.RegisterType<ILookup, LookupSecurityLevels>(() => new LookupSecurityLevels(this), new ActionDescription("LookupSecurityLevels", "Select a Security Level", "Select a Security Level (requires Security Clearance module)."));
        actions.RegisterType<ILookup, LookupSupplementalMarkings>(() => new LookupSupplementalMarkings(this), new ActionDescription("LookupSupplementalMarkings", "Select a Supplemental Marking", "Select a Supplemental Marking (requires Security Clearance module)."));
        actions.RegisterType<IBrowse, BrowseClassifications>(() => new BrowseClassifications(this), new ActionDescription("BrowseClassifications", "Browse for Classification", "Browse for a Classification (requires Records Management module)."));
        actions.RegisterType<IBrowse, BrowseDocumentsAndFolders>(() => new BrowseDocumentsAndFolders(this), new ActionDescription("BrowseDocumentsAndFolders", "Browse for a Document or Folder", "Browse for a Document or Folder."));
        actions.RegisterType<ISearch, SearchUsersAndGroups>(() => new SearchUsersAndGroups(this), new ActionDescription("SearchUsersAndGroups", "Search for User or Group", "Search for a user or group."));
        actions.RegisterType<IUpload, UploadDocument>(() => new UploadDocument(this), new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));
    }

    /// <summary>
    /// The list defaults are Credentials for the authentication mode and V10.5 for the server
    /// version, so a fresh configuration resolves to ContentWebServices with credential login.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        _ = setting_definitions.AddTextSetting(SERVER_ADDRESS, "Server Address", "Specify the IP address or name of the server.");
        // A blank user name is rejected in Credentials mode. In AlraVia Directory Services mode
        // it turns on the login prompt instead.
        _ = setting_definitions.AddTextSetting(USERNAME, "User Name", "Specify the logon name to be used for connecting to the server, or leave blank to prompt for logon credentials.");
        // The display name reuses the key constant, so the label shown is the key text itself.
        _ = setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Specify the logon password to be used for connecting to the server.");
        _ = setting_definitions.AddTextSetting(IMPERSONATE_USER, "Impersonate User", "Impersonate another user.");
        _ = setting_definitions.AddListSetting(AUTHENTICATION_MODE, "Authentication Mode", "Select the mode to use when authenticating with the server.", CREDENTIALS_AUTHENTICATION, AUTHENTICATION_TYPES);
        // This is read only when the mode is AlraVia Directory Services. It must be an absolute
        // URL.
        _ = setting_definitions.AddTextSetting(OTDS_SERVICE_URL, "OTDS Service Url", "Enter the AlraVia Directory Services host and port (i.e. http://localhost:8080/) or service url (i.e. http://localhost:8080/otdsws/services/Authentication).");
        _ = setting_definitions.AddListSetting(SERVER_VERSION, "Server Version", "Select the version of the server.", SERVER_VERSION_105, SERVER_VERSIONS);
        _ = setting_definitions.AddCheckBoxSetting(USE_RECORDS_MANAGEMENT, "Records Management", "Enable Records Management module support.", "true", "false", true);
        _ = setting_definitions.AddCheckBoxSetting(USE_SECURITY_CLEARANCE, "Security Clearance", "Enable Security Clearance module support.", "true", "false", true);
        _ = setting_definitions.AddTextSetting(AUTHENTICATION_ENDPOINT_SUFFIX, "Authentication Endpoint Suffix", "Override the Authentication endpoint suffix, or leave blank to use the default.");
        _ = setting_definitions.AddTextSetting(DIRECTORY_SERVICES_ENDPOINT_SUFFIX, "AlraVia Directory Services Endpoint Suffix", "Override the Directory Services endpoint suffix, or leave blank to use the default.");
        _ = setting_definitions.AddTextSetting(CONTENT_SERVICE_ENDPOINT_SUFFIX, "Content Service Endpoint Suffix", "Override the Content Service endpoint suffix, or leave blank to use the default.");
        _ = setting_definitions.AddTextSetting(DOCUMENT_MANAGEMENT_ENDPOINT_SUFFIX, "Document Management Endpoint Suffix", "Override the Document Management endpoint suffix, or leave blank to use the default.");
        _ = setting_definitions.AddTextSetting(MEMBER_SERVICE_ENDPOINT_SUFFIX, "Member Service Endpoint Suffix", "Override the Member Service endpoint suffix, or leave blank to use the default.");
        _ = setting_definitions.AddTextSetting(WORKFLOW_SERVICE_ENDPOINT_SUFFIX, "Workflow Service Endpoint Suffix", "Override the Workflow Service endpoint suffix, or leave blank to use the default.");
        _ = setting_definitions.AddTextSetting(RECORDS_MANAGEMENT_ENDPOINT_SUFFIX, "Records Management Endpoint Suffix", "Override the Records Management endpoint suffix, or leave blank to use the default.");
        _ = setting_definitions.AddTextSetting(SECURITY_CLEARANCE_ENDPOINT_SUFFIX, "Security Clearance Endpoint Suffix", "Override the Security Clearance endpoint suffix, or leave blank to use the default.");
        return true;
    }

    /// <summary>
    /// The tuple carries a connection only on Success, and the caller then owns it and must dispose
    /// it, as CheckUserAuth does with using. Every failure path disposes any connection it acquired
    /// and returns null with a message, so callers check the status before touching the connection.
    /// </summary>
    internal async Task<(StatusCodes status, IPooledConnection? connection, string? message)> CreateClientAsync(ILogger logger, ISettings connection_settings)
    {
        IPooledConnection? connection = null;

        try
        {
            // Version conversion runs first. An unsupported version throws and reaches the catch
            // below before the address is even validated.
            var server_version = ServerVersionFromName(connection_settings[SERVER_VERSION].Value);
            if (!Uri.TryCreate(connection_settings[SERVER_ADDRESS].Value ?? "", UriKind.Absolute, out var server_address))
            {
                var server_address_value = connection_settings[SERVER_ADDRESS].Value;
                logger.LogWarning($"A valid Server Address is required. Value='{server_address_value}'");
                return (StatusCodes.Error, null, $"A valid Server Address is required. Value='{server_address_value}'");
            }

            // AuthenticationTypeFromName can throw here for an unrecognised mode. Like the version
            // error, that exception ends in the catch block as Error.
            var parameters = new SessionParameters(server_version)
            {
                ServerAddress = server_address,
                AuthenticationType = AuthenticationTypeFromName(connection_settings[AUTHENTICATION_MODE].Value),
                Username = connection_settings[USERNAME].Value,
                Password = connection_settings[PASSWORD].Value,
                ImpersonateUser = connection_settings[IMPERSONATE_USER].Value,
                UseRecordsManagement = connection_settings[USE_RECORDS_MANAGEMENT].Checked,
                UseSecurityClearance = connection_settings[USE_SECURITY_CLEARANCE].Checked,
            };
            
            // Each override is copied only when the setting is non-empty, so an empty or null
            // value keeps the default suffix that SessionParameters already holds.
            if (!string.IsNullOrEmpty(connection_settings[AUTHENTICATION_ENDPOINT_SUFFIX].Value))
            {
                parameters.AuthenticationEndpointSuffix = connection_settings[AUTHENTICATION_ENDPOINT_SUFFIX].Value;
            }

            if (!string.IsNullOrEmpty(connection_settings[DIRECTORY_SERVICES_ENDPOINT_SUFFIX].Value))
            {
                parameters.OTDirectoryServicesEndpointSuffix = connection_settings[DIRECTORY_SERVICES_ENDPOINT_SUFFIX].Value;
            }

            if (!string.IsNullOrEmpty(connection_settings[CONTENT_SERVICE_ENDPOINT_SUFFIX].Value))
            {
                parameters.ContentServiceEndpointSuffix = connection_settings[CONTENT_SERVICE_ENDPOINT_SUFFIX].Value;
            }

            if (!string.IsNullOrEmpty(connection_settings[DOCUMENT_MANAGEMENT_ENDPOINT_SUFFIX].Value))
            {
                parameters.DocumentManagementEndpointSuffix = connection_settings[DOCUMENT_MANAGEMENT_ENDPOINT_SUFFIX].Value;
            }

            if (!string.IsNullOrEmpty(connection_settings[MEMBER_SERVICE_ENDPOINT_SUFFIX].Value))
            {
                parameters.MemberServiceEndpointSuffix = connection_settings[MEMBER_SERVICE_ENDPOINT_SUFFIX].Value;
            }

            if (!string.IsNullOrEmpty(connection_settings[WORKFLOW_SERVICE_ENDPOINT_SUFFIX].Value))
            {
                parameters.WorkflowServiceEndpointSuffix = connection_settings[WORKFLOW_SERVICE_ENDPOINT_SUFFIX].Value;
            }
            
            if (!string.IsNullOrEmpty(connection_settings[RECORDS_MANAGEMENT_ENDPOINT_SUFFIX].Value))
            {
                parameters.RecordsManagementEndpointSuffix = connection_settings[RECORDS_MANAGEMENT_ENDPOINT_SUFFIX].Value;
            }
            
            if (!string.IsNullOrEmpty(connection_settings[SECURITY_CLEARANCE_ENDPOINT_SUFFIX].Value))
            {
                parameters.SecurityClearanceEndpointSuffix = connection_settings[SECURITY_CLEARANCE_ENDPOINT_SUFFIX].Value;
            }

            // Windows mode has no case, so it needs neither a user name nor a directory services
            // URL and goes straight to the pool.
            switch (parameters.AuthenticationType)
            {
                case AuthenticationTypes.Credentials:
                    if (string.IsNullOrEmpty(parameters.Username))
                    {
                        logger.LogWarning("Username is required");
                        return (StatusCodes.Error, null, "Username is required.");
                    }
                    break;
                case AuthenticationTypes.AlraViaDirectoryServices:
                    // A null value becomes "" so TryCreate fails cleanly. As with the server
                    // address, only an absolute URL passes.
                    if (!Uri.TryCreate(connection_settings[OTDS_SERVICE_URL].Value ?? "", UriKind.Absolute, out var otds_service_url))
                    {
                        var otds_service_url_value = connection_settings[OTDS_SERVICE_URL].Value;
                        logger.LogWarning($"A valid Serice Url is required for AlraVia Directory Services. Value='{otds_service_url_value}'");
                        return (StatusCodes.Error, null, $"A valid Serice Url is required for AlraVia Directory Services. Value='{otds_service_url_value}'");
                    }
                    parameters.OtdsServiceUrl = otds_service_url;
                    // With an empty user name, for example, UseLoginPrompt becomes true; with
                    // "jdoe" it stays false and the supplied credentials are used.
                    parameters.UseLoginPrompt = string.IsNullOrEmpty(parameters.Username);
                    break;
            }

            // The pool is asked for a connection matching these parameters. If the session it
            // hands back is already authenticated, the authentication round trip below is skipped.
            connection = _connectionPool.Value.Acquire(logger, parameters);
            if (!connection.Instance.Session.IsAuthenticated)
            {
                var client = connection.Instance;
                var authenticationHandler = new AuthenticationHandler(logger, parameters);
                // ConfigureAwait(false) resumes without the captured synchronisation context.
                // CheckUserAuth blocks on this task with GetResult, and resuming on a blocked
                // single-threaded context would deadlock.
                var authenticationResult = await authenticationHandler.AuthenticateAsync().ConfigureAwait(false);

                if (authenticationResult.Success)
                {
                    // The token and expiry are stored on the pooled client's session, so they stay
                    // with the connection rather than with this call.
                    client.Session.AuthenticationToken = authenticationResult.Value.AuthenticationToken;
                    client.Session.ExpiryTime = authenticationResult.Value.SessionExpiryDate;
                }
                else
                {
                    // On failure the session is invalidated and the connection disposed before
                    // returning, and the handler's own status code is passed through instead of a
                    // generic Error.
                    client.Session.Invalidate();
                    connection.Dispose();
                    return (authenticationResult.StatusCode, null, $"Connect failed. Error = {authenticationResult.ErrorMessage}");
                }
            }

            return (StatusCodes.Success, connection, null);
        }
        catch (Exception ex)
        {
            // This catch covers the converter exceptions, pool acquisition and authentication. The
            // connection is disposed only if it was acquired before the exception.
            logger.LogWarning(ex, ex.ToString());
            connection?.Dispose();
            return (StatusCodes.Error, null, ex.Message);
        }
    }

    /// <summary>
    /// Any name other than the two version constants throws NotSupportedException, so an empty or
    /// null version also ends in the caller's catch.
    /// </summary>
    private static ServerVersions ServerVersionFromName(string input_value)
    {
        return input_value switch
        {
            SERVER_VERSION_100 => ServerVersions.EnterpriseWebServices,
            SERVER_VERSION_105 => ServerVersions.ContentWebServices,
            _ => throw new NotSupportedException($"Server version {input_value} not supported."),
        };
    }

    /// <summary>
    /// The match is exact and case-sensitive. "credentials" in lower case, for example, would
    /// throw.
    /// </summary>
    private static AuthenticationTypes AuthenticationTypeFromName(string input_value)
    {
        return input_value switch
        {
            CREDENTIALS_AUTHENTICATION => AuthenticationTypes.Credentials,
            WINDOWS_AUTHENTICATION => AuthenticationTypes.Windows,
            ALRAVIA_DIRECTORY_SERVICES_AUTHENTICATION => AuthenticationTypes.AlraViaDirectoryServices,
            _ => throw new NotSupportedException($"Authentication type {input_value} not supported."),
        };
    }

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
    {
        // We are not using interactive authentication
        authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
        return true;
    }

    /// <summary>
    /// Authorisation is checked by building a connection and then fetching the current user, so a
    /// stale or unusable session fails here even when the token step succeeded.
    /// GetAwaiter().GetResult() blocks on the async work and rethrows the original exception rather
    /// than an AggregateException.
    /// </summary>
    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
    {
        try
        {
            var (status, connection, message) = CreateClientAsync(context.Logger, connection_settings).GetAwaiter().GetResult();

            if (status != StatusCodes.Success)
            {
                // On a non-Success status the connection is null and the message explains why, so
                // nothing needs disposing.
                return new ActionResult(status, message);
            }

            // The using block disposes the connection whether or not the user lookup succeeds. The
            // status was Success, so the connection is non-null, which is why the null-forgiving
            // operator is used.
            using (connection)
            {
                var currentUserResult = connection!.Instance.GetCurrentUserAsync().GetAwaiter().GetResult();
                // A failed lookup keeps its own status code and error message, so the caller sees
                // why the user could not be read.
                return currentUserResult.Success ? new ActionResult(StatusCodes.Success, null) : new ActionResult(currentUserResult.StatusCode, currentUserResult.ErrorMessage);
            }
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult(StatusCodes.Error, ex.Message);
        }
    }

    /// <summary>
    /// Unload returns false only when disposing the pool throws. The exception is logged and never
    /// propagated to the host.
    /// </summary>
    public bool Unload(IBasicContext context)
    {
        try
        {
            // Release the pooled connections when this connector is unloaded
            if (_connectionPool.IsValueCreated && !_connectionPool.Value.IsDisposed)
            {
                _connectionPool.Value.Dispose();
            }
            return true;
        }
        catch(Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());
            return false;
        }
    }
}
