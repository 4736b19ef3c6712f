/*
 * Plugs the Content Manager connector into the host: it registers five actions, declares the
 * connection settings, and acts as the client factory those actions use for connections. Load
 * hooks an assembly resolver for the SDK and creates the connection pool, and Unload removes the
 * hook and disposes the pool, so Load must run before any connection is requested. GetConnection
 * turns the stored settings into connection parameters and takes a connection from the pool, and
 * ReleaseConnection gives it back; CheckUserAuth simply does both in turn. Heartbeat lets the pool
 * clean up.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Extensions;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.TrimNet.Library;
using PriraTor.Connectors.TrimNet.NetClient;
using PriraTor.Connectors.TrimNet.Common;
using PriraTor.Connectors.TrimNet.Service.Actions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Connectors.TrimNet.Service
{
    /// <summary>
    /// Serves both as the registered connector and as the IClientFactory passed to every action
    /// provider, so all actions share one connection pool.
    /// </summary>
    internal class Connector : IConnector, IClientFactory
    {
        public string Id { get; } = "TrimNet";
        public string DisplayName { get; } = "AlraVia Content Manager (.NET SDK)";
        public string Description { get; } = "Connector for AlraVia Content Manager";

        /// <summary>
        /// Pool limits handed to ConnectionPool in Load; the two-minute timeout is separate from
        /// the 20-second span GetConnection passes on each acquire.
        /// </summary>
        private const int CONNECTION_POOL_MAX_SIZE = 50;
        private readonly TimeSpan CONNECTION_TIMEOUT = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Setting keys shared by SettingDefinitions, where each is declared, and GetConnection,
        /// where each is read back.
        /// </summary>
        const string DATABASE_PARAM_ID = "DatabaseId"; 
        const string WORKGROUP_SERVER_URL = "WorkgroupServerUrl";
        const string AUTHENTICATION_METHOD = "AuthenticationMethod";
        const string CLIENT_ID = "ClientId";
        const string CLIENT_SECRET = "ClientSecret";
        const string USERNAME = "Username";
        const string PASSWORD = "Password";
        const string TRUSTED_USER = "TrustedUser";
        const string IMPERSONATE_LOGIN = "ImpersonateLogin";

        /// <summary>
        /// Both are created in Load and cleared or disposed in Unload; until Load runs,
        /// _connectionPool is null.
        /// </summary>
        private TrimSdkAssemblyResolver _assemblyResolver;
        private ConnectionPool _connectionPool;

        /// <summary>
        /// Each action gets a factory delegate that passes this instance in, so providers reach
        /// connections through GetConnection and ReleaseConnection. Two search providers are
        /// registered, one for locations and one for records.
        /// </summary>
        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            actions.RegisterType<Sdk.Service.Actions.IBrowse, RecordBrowseProvider>(
                () => new RecordBrowseProvider(this),
                new ActionDescription("Record", "Browse Records", "Browse for record."));

            actions
           .RegisterType<Sdk.Service.Actions.IDownload, RecordDownloadProvider>(
               () => new RecordDownloadProvider(this),
               new ActionDescription("Record", "Download Record", "Download a record's electronic file."));

            actions
           .RegisterType<Sdk.Service.Actions.ISearch, LocationSearchProvider>(
               () => new LocationSearchProvider(this),
               new ActionDescription("Location", "Search for Locations", "Search for locations."));

            actions
           .RegisterType<Sdk.Service.Actions.ISearch, RecordSearchProvider>(
               () => new RecordSearchProvider(this),
               new ActionDescription("Record", "Search for Records", "Search for records."));

            actions
           .RegisterType<Sdk.Service.Actions.IUpload, UploadDocumentProvider>(
               () => new UploadDocumentProvider(this),
               new ActionDescription("UploadDocument", "Upload Document", "Upload a new record or revision."));
        }

        /// <summary>
        /// Declares nine settings. The descriptions tie client id and secret to OpenID Connect, and
        /// user name and password to explicit Windows authentication. Every default except the
        /// authentication method is empty, and GetConnection rejects a blank Database ID.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(WORKGROUP_SERVER_URL, "Workgroup Server URL",
                "The primary workgroup server URL. Protocol and port components are optional and will default to TCP and 1137", TextBoxValidations.None, string.Empty);

            connection_settings.AddTextSetting(DATABASE_PARAM_ID, "Database ID",
                    "Enter the ID of the Database you want to login to (e.g. 45, TD, PD)",
                TextBoxValidations.None, string.Empty);

            // The default is a display name; GetConnection converts the stored name with
            // AuthenticationMethodNames.Map.
            connection_settings.AddListSetting(AUTHENTICATION_METHOD, "Authentication Method",
                "The authentication method. Default is Integrated Windows Authentication", "Integrated Windows Authentication", AuthenticationMethodNames.All);

            connection_settings.AddTextSetting(CLIENT_ID, "Client ID",
                    "The Client ID of the confidential client configured in Content Manager Enterprise Studio" +
                    " to be used for non-interactive OpenID Connect authentication", TextBoxValidations.None, string.Empty);

            connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret",
                "The Client Secret of the confidential client configured in Content Manager Enterprise Studio" +
                    " to be used for non-interactive OpenID Connect authentication",
                 string.Empty);

            connection_settings.AddTextSetting(USERNAME, "UserName",
                     "The UserName to use for Explicit Windows Authentication, or leave blank to prompt", TextBoxValidations.None, string.Empty);

            // The PASSWORD key doubles as the displayed label.
            connection_settings.AddPasswordSetting(PASSWORD, PASSWORD,
                     "The Password to use for Explicit Windows Authentication, or leave blank to prompt",
                    string.Empty);

            connection_settings.AddTextSetting(TRUSTED_USER, "Trusted User",
                    "Connect using the supplied user name instead of the user name of the currently logged in process. Required for non-interactive OAuth authentication",
                    TextBoxValidations.None, string.Empty);

            connection_settings.AddTextSetting(IMPERSONATE_LOGIN, "Impersonate Login",
                "Enter the login name to impersonate when connecting to the database, or leave blank if impersonation is not required",
                TextBoxValidations.None, string.Empty);

            return true;
        }

        public bool Heartbeat(IBasicContext context)
        {
            try
            {
                // The null-conditional skips cleanup when Load has not created a pool yet; any
                // exception is logged and reported as false rather than thrown.
                _connectionPool?.Cleanup(context.Logger);
                return true;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return false;
            }
        }

        public bool GetConnection(IContext context, ISettings connection_settings, out Common.Connection connection, out string error_message)
        {
            // Out values are reset first, so every failure path returns a null connection with a
            // message, and success leaves the message empty.
            connection = null;
            error_message = "";
            try
            {
                var work_group_server_url = connection_settings[WORKGROUP_SERVER_URL].Value;
                var database_param_id = connection_settings[DATABASE_PARAM_ID].Value;
                var authentication_method = AuthenticationMethodNames.Map(connection_settings[AUTHENTICATION_METHOD].Value);
                var client_id = connection_settings[CLIENT_ID].Value;
                var client_secret = connection_settings[CLIENT_SECRET].Value;
                var username = connection_settings[USERNAME].Value;
                var password = connection_settings[PASSWORD].Value;
                var trusted_user = connection_settings[TRUSTED_USER].Value;
                var impersonate_login = connection_settings[IMPERSONATE_LOGIN].Value;

                // Only the database id is checked here; the other values go into
                // ConnectionParameters as entered, blank or not.
                if (string.IsNullOrWhiteSpace(database_param_id))
                {
                    error_message = "Database ID is required.";
                    return false;
                }

                // Called on every connection attempt, before the pool is touched.
                RecordsManagerService.EnsureInitalised(false);

                var connection_parameters = new ConnectionParameters()
                {
                    WorkgroupServerUrl = work_group_server_url,
                    DatabaseId = database_param_id,
                    AuthenticationMethod = authentication_method,
                    ClientId = client_id,
                    ClientSecret = client_secret,
                    UserName = username,
                    Password = password,
                    TrustedUser = trusted_user,
                    ImpersonateLogin = impersonate_login
                };

                // If Load has not run, _connectionPool is null, and the resulting
                // NullReferenceException is caught below and reported as a failed connection, like
                // any exception Acquire throws.
                connection = _connectionPool.Acquire(context.Logger, connection_parameters, TimeSpan.FromSeconds(20));
                return true;
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                error_message = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Swallows and logs exceptions, so callers can release in a finally block without a second
        /// exception replacing the first.
        /// </summary>
        public void ReleaseConnection(IContext context, Common.Connection connection)
        {
            try
            {
                _connectionPool.Release(context.Logger, connection);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
            }
        }

        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            // Declares that no interactive sign-in step is used; credentials come only from the
            // connection settings.
            authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
            return true;
        }

        /// <summary>
        /// Tests the settings by taking a pooled connection and returning it at once; any failure,
        /// including a blank Database ID, comes back as Unauthorised with the message.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            try
            {
                if (GetConnection(context, connection_settings, out var connection, out var error_message))
                {
                    ReleaseConnection(context, connection);
                    return new ActionResult(StatusCodes.Ok, null);
                }
                return new ActionResult(StatusCodes.Unauthorised, error_message);
            }
            catch (Exception ex)
            {
                context.Logger.LogWarning(ex, ex.ToString());
                return new ActionResult(StatusCodes.Unauthorised, ex.Message);
            }
        }

        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            // The guard keeps repeated Load calls from adding the resolve handler more than once.
            if (_assemblyResolver == null)
            {
                _assemblyResolver = new TrimSdkAssemblyResolver(context.Logger);
                AppDomain.CurrentDomain.AssemblyResolve += _assemblyResolver.Resolve;
            }

            context.Logger.LogInformation($"Creating connection pool: MaxSize={CONNECTION_POOL_MAX_SIZE} ConnectionTimeout={CONNECTION_TIMEOUT}"); 
            // The pool is created here rather than in the constructor, so GetConnection works only
            // after Load.
            _connectionPool = new ConnectionPool(CONNECTION_POOL_MAX_SIZE, CONNECTION_TIMEOUT);
            return true;
        }

        public bool Unload(IBasicContext context)
        {
            if (_assemblyResolver != null)
            {
                // Removes the same delegate instance that Load added, then clears the field so a
                // later Load can hook a fresh resolver.
                AppDomain.CurrentDomain.AssemblyResolve -= _assemblyResolver.Resolve;
                _assemblyResolver = null;
            }

            // The null-conditional covers an Unload that runs without a prior Load.
            _connectionPool?.Dispose();
            return true;
        }
    }
}
