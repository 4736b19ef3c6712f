/*
 * Connects the host to a VelviNix ECM server over CMIS. RegisterActions hands this connector to
 * every download, lookup, search and upload provider it registers. Stored settings become
 * ConnectionParams holding either basic or OAuth options. CreateConnection builds one shared pool
 * of up to 50 clients on first use and takes a connection from it, using an authentication handler
 * chosen by the OAuth grant type. CheckUserAuth and InteractiveAuthorisationParameters reuse the
 * same settings parsing, and Unload disposes the pool, after which no new pool is created.
 */
using System;
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.VelviNix.Ecm.Authentication;
using PriraTor.Connectors.VelviNix.Ecm.Library;
using PriraTor.Connectors.VelviNix.Ecm.Library.CMIS;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Connectors.VelviNix.Ecm.Service.Actions;
using PriraTor.Connectors.Sdk;
using OAuth2GrantTypes = PriraTor.Integrations.Authentication.OAuth2.OAuth2GrantTypes;
using InteractiveOAuth2GrantTypes = PriraTor.Connectors.Sdk.Service.Authorisation.OAuth2GrantTypes;

namespace PriraTor.Connectors.VelviNix.Ecm.Service
{
    public class CmisConnector : IConnector, IDisposable
    {
        // connection settings
        private const string SERVER                 = "Server";
        private const string REPOSITORY             = "Repository";

        // authentication settings
        private const string AUTHENTICATION_METHOD  = "AuthenticationMethod";
        private const string GRANT_TYPE             = "GrantType";
        private const string CLIENT_ID              = "ClientId";
        private const string CLIENT_SECRET          = "ClientSecret";
        private const string USERNAME               = "Username";
        private const string PASSWORD               = "Password";
        private const string REDIRECT_URI           = "RedirectUri";

        // Authentication methods
        private const string DEFAULT_AUTHENTICATION = "Default";
        private const string OAUTH_AUTHENTICATION   = "OAuth";
        /// <summary>
        /// Holds the two values ReadAuthenicationOptions switches on, so any other stored value
        /// makes it throw NotSupportedException.
        /// </summary>
        private static readonly string[] AUTH_METHODS = { DEFAULT_AUTHENTICATION, OAUTH_AUTHENTICATION };

        /// <summary>
        /// Null until the first CreateConnection call, then shared by every later call; it stays
        /// null if disposal comes first.
        /// </summary>
        private ConnectionPool _connectionPool = null;
        /// <summary>
        /// Set once by Dispose(bool). It makes repeated disposal a no-op and stops CreateConnection
        /// from building a new pool afterwards.
        /// </summary>
        private bool _isDisposed = false;

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Each factory passes this connector instance to its provider, so every provider
            // shares the one connector and its single connection pool.
            actions.RegisterType<IDownload, DownloadProvider>(() => new DownloadProvider(this), new ActionDescription("Document", "Download Document", "Download a document."));

            actions.RegisterType<ILookup, CallSiteLookupProvider>(() => new CallSiteLookupProvider(this), new ActionDescription("CallSite", "Lookup Call Sites", "Lookup call site list."));
            actions.RegisterType<ILookup, CallTypeLookupProvider>(() => new CallTypeLookupProvider(this), new ActionDescription("CallType", "Lookup Call Types", "Lookup call type list."));
            actions.RegisterType<ILookup, ClassificationLookupProvider>(() => new ClassificationLookupProvider(this), new ActionDescription("Classification", "Lookup Classifications", "Lookup classifications list."));
            actions.RegisterType<ILookup, ObjectPropertyLookupProvider>(() => new ObjectPropertyLookupProvider(this), new ActionDescription("ObjectProperty", "Lookup Object Properties", "Lookup up an object and return it's properties."));
            actions.RegisterType<ILookup, ViewLookupProvider>(() => new ViewLookupProvider(this), new ActionDescription("View", "Lookup Views", "Lookup view list."));
            actions.RegisterType<ILookup, QuickAddProfileLookupProvider>(() => new QuickAddProfileLookupProvider(this), new ActionDescription("QuickAddProfile", "Lookup Quick Add Profiles", "Lookup quick add profiles list."));

            // The action name "Document" is also used for the IDownload provider; the two
            // registrations differ by interface type.
            actions.RegisterType<ISearch, DocumentSearchProvider>(() => new DocumentSearchProvider(this), new ActionDescription("Document", "Search for Document", "Search for a document."));
            actions.RegisterType<ISearch, IndexSearchProvider>(() => new IndexSearchProvider(this), new ActionDescription("Index", "Search for Index", "Search for an index."));
            actions.RegisterType<ISearch, UserAndGroupSearchProvider>(() => new UserAndGroupSearchProvider(this), new ActionDescription("UserAndGroup", "Search for Users and Groups", "Search for users and/or groups."));

            actions.RegisterType<IUpload, UploadDocumentProvider>(() => new UploadDocumentProvider(this), new ActionDescription("UploadDocument", "Upload Document", "Upload a document."));
        }

        /// <summary>
        /// Every setting is declared whatever the authentication method is;
        /// ReadAuthenicationOptions later decides which ones are read, and this method always
        /// returns true.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings setting_definitions)
        {
            //
            // connection settings
            //
            setting_definitions.AddTextSetting(SERVER, SERVER, "The URL of the VelviNix ECM server to connect to");
            setting_definitions.AddTextSetting(REPOSITORY, REPOSITORY, "Enter the ID of the repository to connect to when using the CMIS connector");

            //
            // authentication settings
            //
            setting_definitions.AddListSetting(AUTHENTICATION_METHOD, "Authentication Method", "The authentication method to use when connecting to the server",
                DEFAULT_AUTHENTICATION, AUTH_METHODS);
            // The default is a display name, which ReadAuthenicationOptions turns into an enum
            // value through GrantTypeNames.Parse.
            setting_definitions.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth authorisation grant type to use", "Authorization Code", GrantTypeNames.All);
            setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registration");
            setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registration");
            setting_definitions.AddTextSetting(USERNAME, USERNAME, "Username on the server");
            setting_definitions.AddPasswordSetting(PASSWORD, PASSWORD, "Specify the Logon password");
            setting_definitions.AddTextSetting(REDIRECT_URI, "Redirect URI", "Redirect URI to capture the authorisation code after sign-in");

            return true;
        }

        /// <summary>
        /// Static, so it needs no connector state. Server and Repository are copied as raw strings
        /// with no validation, and reading the authentication options can throw for an unknown
        /// method.
        /// </summary>
        public static ConnectionParams LoadConnectionParams(IContext context, ISettings connection_settings)
        {
            return new ConnectionParams
            {
                Server = connection_settings[SERVER].Value,
                Repository = connection_settings[REPOSITORY].Value,
                AuthenticationOptions = ReadAuthenicationOptions(context, connection_settings),
            };
        }

        private static IAuthenticationOptions ReadAuthenicationOptions(IContext context, ISettings connection_settings)
        {
            // The value must match "Default" or "OAuth" exactly, as the switch compares strings.
            var method = connection_settings[AUTHENTICATION_METHOD].Value;
            switch (method)
            {
                // Basic authentication reads only Username and Password; the OAuth settings are
                // ignored in this case.
                case DEFAULT_AUTHENTICATION:
                    return new BasicAuthenticationOptions
                    {
                        Username = connection_settings[USERNAME].Value,
                        Password = connection_settings[PASSWORD].Value,
                    };

                case OAUTH_AUTHENTICATION:
                    // Both OAuth endpoints come from the Server setting and not from settings of
                    // their own, so changing the server URL moves the authorisation and token URIs
                    // too.
                    var endpoints = new OAuthEndpoints(connection_settings[SERVER].Value);
                    return new OAuthAuthenticationOptions
                    {
                        GrantType = GrantTypeNames.Parse(connection_settings[GRANT_TYPE].Value),
                        AuthorizationEndpointUri = endpoints.Authorization,
                        TokenEndpointUri = endpoints.Token,
                        ClientId = connection_settings[CLIENT_ID].Value,
                        ClientSecret = connection_settings[CLIENT_SECRET].Value,
                        RedirectUri = connection_settings[REDIRECT_URI].Value,
                    };

                default:
                    throw new NotSupportedException($"Authentication method {method} is not supported");
            }
        }

        /// <summary>
        /// Passed to ConnectionPool as a factory; the pool calls it with a logger whenever it needs
        /// a new client.
        /// </summary>
        private IEcmClient MakeLibraryClient(ILogger logger)
        {
            logger.LogInformation("Initialising CMIS client");
            return new EcmClient(logger);
        }

        /// <summary>
        /// OAuth options with ClientAuthorisation wrap the client_authorisation supplied by the
        /// host. OAuth options with AuthorizationCode get a handler built by the
        /// IOAuth2AuthenticationHandlerFactory service. Anything else, including basic
        /// authentication and the Implicit grant, falls through to NullOAuthAuthenticationHandler.
        /// </summary>
        private static IOAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, IAuthenticationOptions authentication_options, ClientAuthorisation client_authorisation)
        {
            if (authentication_options is OAuthAuthenticationOptions oauth_options)
            {
                var grant_type = oauth_options.GrantType;

                switch (grant_type)
                {
                    case OAuth2GrantTypes.ClientAuthorisation:
                        return new ClientAuthorisationAuthenticationHandler(client_authorisation);

                    case OAuth2GrantTypes.AuthorizationCode:
                        {
                            // get authentication handler for the specified grant
                            var options = OAuthAuthenticationOptionsMapper.Map(oauth_options);
                            // The factory service is resolved from the context on each call, and
                            // the options are first mapped into the integration library's type.
                            return new OAuthAuthenticationHandler(context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(options));
                        }
                }
            }

            return new NullOAuthAuthenticationHandler();
        }

        /// <summary>
        /// The out connection is non-null only when the status is Success. The inner catch maps
        /// pool failures, turning ClientStatus.Unauthorised into StatusCodes.Unauthorised and
        /// anything else into GeneralError. The outer catch turns every other exception, such as an
        /// unsupported authentication method, into GeneralError with its message.
        /// </summary>
        internal (StatusCodes status, string message) CreateConnection(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out IPooledConnection connection)
        {
            connection = null;

            try
            {
                var con_params = LoadConnectionParams(context, connection_settings);

                // The null check makes pool creation happen once. The disposed check keeps a pool
                // from being rebuilt after Unload.
                if (_connectionPool == null && !_isDisposed)
                {
                    context.Logger.LogInformation("Creating connection pool: MaxSize=50");
                    // The pool size is fixed at 50, matching the logged MaxSize, and
                    // MakeLibraryClient supplies new clients.
                    _connectionPool = new ConnectionPool(50, MakeLibraryClient);
                }

                try
                {
                    // get an authentication handler
                    var handler = CreateOAuthAuthenticationHandler(context, con_params.AuthenticationOptions, client_authorisation);

                    // connect to the VelviNix ECM CMIS Server using the specified connection parameters
                    connection = _connectionPool.Acquire(context.Logger, con_params, handler, new NullLoginDialogService());
                }
                catch (PooledConnectionException ex)
                {
                    context.Logger.LogWarning("Unable to connect to VelviNix ECM. Status: " + ex.Message);
                    // Only the Unauthorised client status is reported as Unauthorised; every other
                    // pool failure becomes GeneralError with the same message.
                    if (ex.Status == ClientStatus.Unauthorised)
                        return (StatusCodes.Unauthorised, ex.Message);
                    else
                        return (StatusCodes.GeneralError, ex.Message);
                }

                context.Logger.LogInformation("Connection successful");

                return (StatusCodes.Success, null);
            }
            catch (Exception ex)
            {
                // Logs the full exception with its stack trace, then a shorter line with only the
                // message.
                context.Logger.LogWarning(ex, ex.ToString());
                context.Logger.LogWarning("CreateConnection Ex: " + ex.Message);
                return (StatusCodes.GeneralError, ex.Message);
            }
        }

        /// <summary>
        /// A Success status from CreateConnection only means a connection was acquired. GetClasses
        /// is then used as a real round trip to the server, and its failure message becomes a
        /// GeneralError.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            IPooledConnection connection = null;

            try
            {
                var result = CreateConnection(context, connection_settings, client_authorisation, out connection);
                if (result.status != StatusCodes.Success)
                {
                    return new ActionResult(result.status, result.message);
                }

                // attempt to retrieve the classes from the ECM server to check that the connection has been successful
                var response = connection.Instance.GetClasses();
                if (response.Success)
                    return new ActionResult();

                return new ActionResult(StatusCodes.GeneralError, response.ErrorMessage);
            }
            finally
            {
                // Runs on every path. After an early failure return the connection is still null,
                // so the null-conditional skips it.
                connection?.Dispose();
            }
        }

        /// <summary>
        /// Always reports healthy without contacting the server or checking the pool.
        /// </summary>
        public bool Heartbeat(IBasicContext context) => true;

        /// <summary>
        /// Swaps the two values, so ClientAuthorisation maps to Implicit and Implicit maps to
        /// ClientAuthorisation. Every other grant throws, but InteractiveAuthorisationParameters
        /// only calls this with those two values.
        /// </summary>
        private static InteractiveOAuth2GrantTypes GetInteractiveGrantType(OAuth2GrantTypes input)
        {
            switch (input)
            {
                case OAuth2GrantTypes.ClientAuthorisation: return InteractiveOAuth2GrantTypes.Implicit;
                case OAuth2GrantTypes.Implicit: return InteractiveOAuth2GrantTypes.ClientAuthorisation;
                default: throw new NotSupportedException($"OAuth grant type '{input}' is not supported");
            }
        }

        /// <summary>
        /// Interactive OAuth2 authorisation is requested only when OAuth is configured with the
        /// ClientAuthorisation or Implicit grant. An unknown authentication method throws from
        /// ReadAuthenicationOptions here, because nothing catches it. Otherwise the method always
        /// returns true.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            // check the grant type specified in the connection settings to force interactive authorisation if needed
            var authentication_options = ReadAuthenicationOptions(context, connection_settings);
            if (authentication_options is OAuthAuthenticationOptions oauth_options)
            {
                switch (oauth_options.GrantType)
                {
                    case OAuth2GrantTypes.ClientAuthorisation:
                    case OAuth2GrantTypes.Implicit:
                        authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
                        authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters
                        {
                            // flip the grant type for interactive authorisation
                            GrantType = GetInteractiveGrantType(oauth_options.GrantType),
                            AuthorizationEndpointUri = oauth_options.AuthorizationEndpointUri,
                            TokenEndpointUri = oauth_options.TokenEndpointUri,
                            ClientId = oauth_options.ClientId,
                            ClientSecret = oauth_options.ClientSecret,
                            RedirectUri = oauth_options.RedirectUri,
                        };
                        return true;
                }
            }

            // Reached for basic authentication and for OAuth with the AuthorizationCode grant,
            // neither of which asks the host for interactive sign-in.
            authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
            return true;
        }


        /// <summary>
        /// Registers no services and always reports success.
        /// </summary>
        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            return true;
        }

        /// <summary>
        /// Disposes the pool and sets _isDisposed, so later CreateConnection calls will not build a
        /// new pool.
        /// </summary>
        public bool Unload(IBasicContext context)
        {
            Dispose();
            return true;
        }

        /// <summary>
        /// The pool is disposed only when disposing is true, and the shown code only ever passes
        /// true. The flag is set either way, so a second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _connectionPool?.Dispose();
                }

                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// A fixed identifier returned for every instance.
        /// </summary>
        public string Id { get; } = "VelviNix.Ecm.Cmis";

        public string DisplayName { get; } = "VelviNix ECM (CMIS)";

        public string Description { get; } = "VelviNix ECM CMIS Connector";
    }
}
