/*
 * Registers the connector's browse, lookup, search and upload actions and its connection settings,
 * and builds authenticated API clients from those settings. Stored values are read by
 * LoadConnectionSettings into a ConnectionSettings object, and the grant type then picks the
 * authentication handler: authorization code reuses the caller's OAuth token, while client
 * credentials obtains its own token. CreateClient turns Unauthorized and Forbidden ApiExceptions,
 * and other exceptions, into status codes instead of throwing. CheckUserAuth builds a client and
 * makes one real call to prove it works. InteractiveAuthorisationParameters fills in OAuth2
 * endpoints only for the authorization code grant.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.NetDocuments.Authentication;
using PriraTor.Connectors.NetDocuments.Common;
using PriraTor.Connectors.NetDocuments.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Net;
using OAuth2GrantTypes = PriraTor.Integrations.Authentication.OAuth2.OAuth2GrantTypes;

namespace PriraTor.Connectors.NetDocuments.Service
{
    public class Connector : IConnector
    {
        /// <summary>
        /// These keys are shared by SettingDefinitions, which declares the settings, and
        /// LoadConnectionSettings, which reads them back, so a key changed in one place must match
        /// the other.
        /// </summary>
        private const string SERVICE_URL = "ServiceUrl";
        private const string GRANT_TYPE = "GrantType";
        private const string CLIENT_ID = "ClientId";
        private const string CLIENT_SECRET = "ClientSecret";
        private const string REDIRECT_URI = "RedirectUri";
        private const string REPOSITORY_ID = "RepositoryId";

        public string Id { get; } = "NetDocuments";

        public string DisplayName { get; } = "NetDocuments";

        public string Description { get; } = "NetDocuments Cloud Connector";

        public void RegisterActions(IBasicContext context, IConnectorActions actions)
        {
            // Every factory lambda passes this connector so the action can call back into
            // CreateClient. The four ISearch registrations all use SearchAction and differ only in
            // the search object passed in and the action name.
            actions.RegisterType<IBrowse, BrowseProvider>(() => new BrowseProvider(this), new ActionDescription("BrowseMattersFolders", "Browse for Matters and/or Folders", "Browse for matter and/or folders."));
            actions.RegisterType<ILookup, LookupWorkspaces>(() => new LookupWorkspaces(this), new ActionDescription("Workspaces", "Lookup Workspaces", "Lookup workspaces."));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchCabinetCustomAttributes()), new ActionDescription("SearchCabinetCustomAttributes", "Search Cabinet Custom Attributes", "Search for a Cabinet Custom Attribute."));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchCustomAttributeValues()), new ActionDescription("SearchCustomAttributeValues", "Search Custom Attributes Values", "Search for a Cabinet Custom Attribute."));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchRepositoryProfileAttributes()), new ActionDescription("SearchRepositoryProfileAttributes", "Search Repository Profile Attributes", "Search for a Repository Profile Attribute."));
            actions.RegisterType<ISearch, SearchAction>(() => new SearchAction(this, new SearchCabinetContainers()), new ActionDescription("SearchCabinetContainers", "Search Cabinet Containers", "Search for a Container (Workspace or Folder) within a Cabinet."));
            actions.RegisterType<IUpload, DocumentUpload>(() => new DocumentUpload(this), new ActionDescription("DocumentUpload", "Upload a Document", "Upload a Document."));
        }

        /// <summary>
        /// The service URL defaults to empty, which LoadConnectionSettings later rejects as not an
        /// absolute URI, so it must be filled in before any client can be built. The method adds
        /// the settings and returns true without further checks.
        /// </summary>
        public bool SettingDefinitions(IContext context, ISettings connection_settings)
        {
            connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for NetDocuments", TextBoxValidations.None, "");
            // The stored list value is turned back into a grant type by GrantTypeNames.Parse when
            // settings are loaded.
            connection_settings.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth grant type to use, default is Authorization Code.", "Authorization Code", GrantTypeNames.All);
            connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the application registered on NetDocuments", TextBoxValidations.None, "");
            connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the application registered on NetDocuments", "");
            connection_settings.AddTextSetting(REDIRECT_URI, "Redirect URI", "Redirect URI of the application registered on NetDocuments", TextBoxValidations.None, "http://localhost");
            // The repository ID has two uses: it is the extra authorization endpoint parameter in
            // the interactive flow, and it is given to the token endpoint appender factory in the
            // client credentials flow.
            connection_settings.AddTextSetting(REPOSITORY_ID, "Repository ID", "Required when Organisational Login or Client Credentials is being used", TextBoxValidations.None, string.Empty);
            return true;
        }

        /// <summary>
        /// The token endpoint is built by resolving the token suffix against the service URL with
        /// relative URI rules, so any trailing slash on the service URL decides whether its last
        /// path segment is kept. The client ID and secret are sent in the request body.
        /// </summary>
        private static OAuth2AuthenticationOptions GetClientCredentialsAuthenticationOptions(ConnectionSettings settings)
        {
            return new OAuth2AuthenticationOptions()
            {
                GrantType = OAuth2GrantTypes.ClientCredentials,
                TokenEndpointUri = new Uri(settings.ServiceUrl, Constants.TOKEN_ENDPOINT_SUFFIX),
                TokenEndpointAuthorisationAppenderFactory = new ClientCredentialsTokenEndpointAuthorisationAppenderFactory(settings.RepositoryId),
                ClientAuthenticationMethod = ClientAuthenticationMethods.RequestBody,
                ClientId = settings.ClientId,
                ClientSecret = settings.ClientSecret,
                Scope = Constants.SCOPE
            };
        }

        private static OAuthAuthenticationHandler CreateClientCredentialsAuthenticationHandler(IContext context, ConnectionSettings connection_settings)
        {
            var options = GetClientCredentialsAuthenticationOptions(connection_settings);

            // The OAuth2 handler factory is resolved from the context's services on each call, and
            // the handler it creates is wrapped for the API client.
            return new OAuthAuthenticationHandler(context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(options));
        }

        /// <summary>
        /// Any grant type other than authorization code or client credentials throws
        /// NotSupportedException, which CreateClient catches in its general handler and reports as
        /// StatusCodes.Exception.
        /// </summary>
        private static IAuthenticationHandler CreateAuthenticationHandler(IContext context, ConnectionSettings connection_settings, ClientAuthorisation client_authorisation)
        {
            switch (connection_settings.GrantType)
            {
                case OAuth2GrantTypes.AuthorizationCode:
                    return new ClientAuthorisationAuthenticationHandler(client_authorisation);
                case OAuth2GrantTypes.ClientCredentials:
                    return CreateClientCredentialsAuthenticationHandler(context, connection_settings);
                default:
                    throw new NotSupportedException($"Grant type '{connection_settings.GrantType}' is not supported");
            }
        }

        /// <summary>
        /// Returns a status code instead of throwing for failures inside its try block, and sets
        /// client only on Success. The caller then owns the client and must dispose it. max_results
        /// is passed straight to the client, and 0 is the default when a caller gives none.
        /// </summary>
        internal StatusCodes CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, out NetDocumentsClient client, out string error_message, int max_results = 0)
        {
            client = default;
            error_message = default;

            var success = false;

            // Load connection settings.
            var settings = LoadConnectionSettings(connection_settings);

            // Settings are loaded before this try, so a malformed service URL throws
            // ArgumentException out of CreateClient rather than becoming a status code.
            // CheckUserAuth catches it in its general handler.
            try
            {
                // An access token is required for the authorization code grant, while client
                // credentials obtains its own token; without one the call returns
                // Unauthorized and no client is built.
                if (settings.GrantType is OAuth2GrantTypes.AuthorizationCode && string.IsNullOrEmpty(client_authorisation.OAuth?.AccessToken))
                {
                    context.Logger.LogWarning("Client requires OAuth authorisation");
                    error_message = "Client requires OAuth authorisation";
                    return StatusCodes.Unauthorized;
                }

                // Create client.
                try
                {
                    // For client credentials this only configures token retrieval; no token
                    // request is made here.
                    var authentication_handler = CreateAuthenticationHandler(context, settings, client_authorisation);

                    client = new NetDocumentsClient(settings.ServiceUrl, context.Logger, authentication_handler, max_results);

                    // The success flag tells the finally block not to dispose the client, because
                    // ownership has passed to the caller.
                    success = true;

                    return StatusCodes.Success;
                }
                catch (AggregateException exception)
                {
                    // Flatten merges nested AggregateExceptions, and the first inner exception is
                    // rethrown so the ApiException filters below can match its HTTP status. Any
                    // other inner exceptions are dropped.
                    throw exception.Flatten().InnerException;
                }
            }
            catch (ApiException exception) when (exception.StatusCode == HttpStatusCode.Unauthorized)
            {
                context.Logger.LogWarning(exception, exception.Message);
                error_message = exception.Message;
                return StatusCodes.Unauthorized;
            }
            catch (ApiException exception) when (exception.StatusCode == HttpStatusCode.Forbidden)
            {
                context.Logger.LogWarning(exception, exception.Message);
                error_message = exception.Message;
                return StatusCodes.Forbidden;
            }
            catch (Exception exception)
            {
                // Anything else, including NotSupportedException for an unknown grant type, is
                // logged, and its message is returned with StatusCodes.Exception.
                context.Logger.LogWarning(exception, exception.Message);
                error_message = exception.Message;
                return StatusCodes.Exception;
            }
            finally
            {
                // On every failure path the client is disposed, so a failed call never leaves an
                // open client behind.
                if (!success)
                {
                    client?.Dispose();
                }
            }
        }

        /// <summary>
        /// Only the service URL is validated. For example, "example.com" without a scheme is not
        /// absolute, so TryCreate fails and the message includes the rejected value. Every other
        /// value is copied as stored, with empty strings allowed.
        /// </summary>
        private ConnectionSettings LoadConnectionSettings(ISettings action_settings)
        {
            var service_url = action_settings[SERVICE_URL].Value;

            if (!Uri.TryCreate(service_url, UriKind.Absolute, out var uri))
            {
                throw new ArgumentException("Service URL is not formatted correctly: Value=" + service_url);
            }

            return new ConnectionSettings()
            {
                ServiceUrl = uri,
                GrantType = GrantTypeNames.Parse(action_settings[GRANT_TYPE].Value),
                ClientId = action_settings[CLIENT_ID].Value,
                ClientSecret = action_settings[CLIENT_SECRET].Value,
                RepositoryId = action_settings[REPOSITORY_ID].Value,
                RedirectUri = action_settings[REDIRECT_URI].Value
            };
        }

        /// <summary>
        /// For the client credentials grant the parameters are left untouched and the method still
        /// returns true, so no interactive login is offered.
        /// </summary>
        public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
        {
            var settings = LoadConnectionSettings(connection_settings);

            if (settings.GrantType is OAuth2GrantTypes.AuthorizationCode)
            {
                authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;

                // The authorization and token endpoints are both resolved against the same service
                // URL. The scope is passed as a space-separated string, as OAuth2 expects.
                authorisation_parameters.OAuth2 = new Sdk.Service.Authorisation.OAuth2AuthorisationParameters
                {
                    AuthorizationEndpointUri = new Uri(settings.ServiceUrl, Constants.AUTHORISATION_ENDPOINT_SUFFIX),
                    TokenEndpointUri = new Uri(settings.ServiceUrl, Constants.TOKEN_ENDPOINT_SUFFIX),
                    RedirectUri = settings.RedirectUri,
                    ClientId = settings.ClientId,
                    ClientSecret = settings.ClientSecret,
                    GrantType = Sdk.Service.Authorisation.OAuth2GrantTypes.AuthorizationCode,
                    Scope = string.Join(" ", Constants.SCOPE),
                };

                // The "whr" parameter is added to the authorization request only when a repository
                // ID is configured. Otherwise no extra parameters are set.
                if (!string.IsNullOrEmpty(settings.RepositoryId))
                {
                    authorisation_parameters.OAuth2.AuthorizationEndpointAdditionalParameters = new Dictionary<string, string>()
                    {
                        { "whr", settings.RepositoryId}
                    };
                }
            }

            return true;
        }

        /// <summary>
        /// Verifies the stored settings and authorisation end to end by building a client and
        /// calling the API once. Every failure becomes an ActionResult carrying the status and
        /// message. The client is not returned, so it is always disposed in finally.
        /// </summary>
        public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
        {
            NetDocumentsClient client = default;

            try
            {
                // A non-success status from CreateClient is returned as is, together with its
                // error message. A malformed service URL throws here instead and reaches the
                // general catch below.
                var status = CreateClient(context, connection_settings, client_authorisation, out client, out var error_message);

                if (status != StatusCodes.Success)
                {
                    return new ActionResult(status, error_message);
                }

                // Test the client functions OK, in this case getting the user's primary cabinet.
                try
                {
                    // The call blocks on the async request, and its result is discarded; only
                    // whether it succeeds or throws matters.
                    client.UserGetPrimaryCabinetAsync().GetAwaiter().GetResult();
                }
                catch (AggregateException exception)
                {
                    throw exception.Flatten().InnerException;
                }

                return new ActionResult(StatusCodes.Success, null);
            }
            catch (ApiException exception) when (exception.StatusCode == HttpStatusCode.Unauthorized)
            {
                context.Logger.LogWarning(exception, exception.Message);
                return new ActionResult(StatusCodes.Unauthorized, exception.Message);
            }
            catch (ApiException exception) when (exception.StatusCode == HttpStatusCode.Forbidden)
            {
                context.Logger.LogWarning(exception, exception.Message);
                return new ActionResult(StatusCodes.Forbidden, exception.Message);
            }
            catch (Exception exception)
            {
                context.Logger.LogWarning(exception, exception.Message);
                return new ActionResult(StatusCodes.Exception, exception.Message);
            }
            finally
            {
                client?.Dispose();
            }
        }

        /// <summary>
        /// Always reports healthy without contacting the service.
        /// </summary>
        public bool Heartbeat(IBasicContext context)
        {
            return true;
        }

        /// <summary>
        /// Registers no services and does no setup; Unload likewise always returns true.
        /// </summary>
        public bool Load(IBasicContext context, IServiceCollection service_collection)
        {
            return true;
        }

        public bool Unload(IBasicContext context)
        {
            return true;
        }
    }
}
