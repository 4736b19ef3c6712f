/*
 * Connects a host's action framework to a document management REST API. It registers browse,
 * download, lookup, search and upload actions, declares the connection settings, and turns stored
 * settings into a REST client. Settings go from LoadSettings, which picks the on-premise or cloud
 * loader by connector version, to an authentication handler chosen by authentication type, and
 * then to a version-specific client. CreateClient reports authorisation and API failures as status
 * codes instead of throwing. CheckUserAuth builds a client and makes one request to prove the
 * credentials work. InteractiveAuthorisationParameters uses the same settings to tell the host
 * which interactive login to run.
 */
using System.Net;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.iManageWork.Service;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using Integrations.Sdk.Core.Extensions;

using Sdk;

using Sdk.Service;
using Sdk.Service.Actions;
using Sdk.Service.Authorisation;

using Common;

using iManageWork.Library;

using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using PriraTor.iManageWork.RestApi.Authentication;

using Authentication;

using Actions;

/// <summary>
/// Holds no mutable state beyond read-only identity properties, so one instance can be handed to
/// every action factory registered below.
/// </summary>
internal class Connector : IConnector
{
    /// <summary>
    /// Keys under which settings are both declared and read back. Changing a string means values
    /// stored under the old key are no longer found.
    /// </summary>
    private const string SERVICE_URL = "SERVICE_URL";
    private const string AUTHENTICATION_TYPE = "AuthenticationType";
    private const string CONNECTOR_VERSION = "ConnectorVersion";
    private const string CUSTOMER_ID = "CustomerId";
    private const string LIBRARY_ID = "LibraryId";
    private const string ACCESS_LEVEL = "AccessLevel";

    /// <summary>
    /// Read only by the login authentication handler; the cloud loader ignores them.
    /// </summary>
    private const string USER_NAME = "USER_NAME";
    private const string PASSWORD = "PASSWORD";

    /// <summary>
    /// OAuth client settings. The cloud loader reads only the redirect URI and authorisation type
    /// from these and supplies the client ID and secret itself.
    /// </summary>
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string REDIRECT_URI = "RedirectUri";
    private const string AUTHORISATION_TYPE = "AuthorisationType";

    public string Id { get; } = "iManage.Work.Rest";
    public string DisplayName { get; } = "iManage Work (REST API)";
    public string Description { get; } = "iManage Work REST API Connector";

    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        // Each registration passes a factory, so a new action bound to this connector is made
        // whenever the factory is invoked. The last argument carries the action's name, title and
        // description.
        actions.RegisterType<IBrowse, DocumentAndFolderBrowse>(() => new(this), new("DocumentAndFolder", "Browse for Documents and Folders", "Browse for documents, folders and/or workspaces."));
        actions.RegisterType<IDownload, DownloadProvider>(() => new(this), new("Document", "Download Document", "Download a document."));
        actions.RegisterType<ILookup, LookupCustomAttributes>(() => new(this), new("CustomAttribute", "Lookup Custom Attributes", "Lookup custom attributes."));
        actions.RegisterType<ILookup, LookupDocumentClasses>(() => new(this), new("DocumentClass", "Lookup Document Classes", "Lookup document classes."));
        // SearchAction is registered once per search target, each time with its own strategy
        // object. Names such as CustomAttribute and Document also appear under the lookup and
        // download interfaces.
        actions.RegisterType<ISearch, SearchAction>(() => new(this, new SearchCustomAttributes()), new("CustomAttribute", "Search Custom Attributes", "Search for custom attributes."));
        actions.RegisterType<ISearch, SearchAction>(() => new(this, new SearchDocumentClasses()), new("DocumentClass", "Search Document Classes", "Search for document classes."));
        actions.RegisterType<ISearch, SearchAction>(() => new(this, new SearchDocuments()), new("Document", "Search for Documents", "Search for documents."));
        actions.RegisterType<ISearch, SearchAction>(() => new(this, new SearchFolders()), new("Folder", "Search for Folders", "Search for folders."));
        actions.RegisterType<ISearch, SearchAction>(() => new(this, new SearchUsers()), new("User", "Search for Users", "Search for users."));
        // Both matter searches use one strategy class and differ only by the enum value passed in.
        actions.RegisterType<ISearch, SearchAction>(() => new(this, new SearchMatters(SearchMattersType.MyMatters)), new("MyMatters", "Search for My Matters", "Search for a Workspace in My Matters."));
        actions.RegisterType<ISearch, SearchAction>(() => new(this, new SearchMatters(SearchMattersType.RecentMatters)), new("RecentMatters", "Search for Recent Matters", "Search for a Workspace in Recent Matters."));
        actions.RegisterType<ISearch, SearchAction>(() => new(this, new SearchWorkspaces()), new("Workspace", "Search for Workspaces", "Search for workspaces."));
        actions.RegisterType<IUpload, DocumentUpload>(() => new(this), new("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
    }

    /// <summary>
    /// Declares every setting whatever the version or authentication type; the loaders below decide
    /// which ones are read. For list settings the fourth argument is the default, e.g. Login for
    /// authentication type.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        connection_settings.AddListSetting(CONNECTOR_VERSION, "Connector API Version", "The API version of the connector to use, default is V1.", "V1", Library.ConnectorVersions.CONNECTOR_VERSIONS);
        connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for iManage Work Server");
        connection_settings.AddListSetting(AUTHENTICATION_TYPE, "Authentication Type", "The type of authentication to use, default is Login.", "Login", Authentication.AuthenticationTypes.AUTHENTICATION_TYPES);
        connection_settings.AddTextSetting(CUSTOMER_ID, "Customer ID", "The Customer ID for the iManage Work Cloud Account");
        connection_settings.AddTextSetting(LIBRARY_ID, "Library ID", "The Library ID for the iManage Work Cloud Account");
        connection_settings.AddListSetting(ACCESS_LEVEL, "Access Level", "Type of access level. Default is User for normal operations. Admin is for administrative operations such as Supervised Import", "user", Common.AccessLevelNames.All);
        connection_settings.AddTextSetting(USER_NAME, "Username", "Username for iManage Work Server Account");
        connection_settings.AddPasswordSetting(PASSWORD, "Password", "Password for iManage Work Server Account");
        connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the application registered on the iManage Work Server");
        connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the application registered on the iManage Work Server");
        connection_settings.AddTextSetting(REDIRECT_URI, "Redirect URI", "Redirect URI of the application registered on the iManage Work Server");
        connection_settings.AddListSetting(AUTHORISATION_TYPE, "Authorisation Type", "The OAuth authorisation type to use, default is Implicit", "Implicit", OAuthGrantTypes.ALL);

        return true;
    }

    /// <summary>
    /// Dispatches on the parsed connector version. V2 goes to the on-premise loader and Cloud to
    /// the cloud loader. Any other value throws, which CreateClient reports as a connector error
    /// and InteractiveAuthorisationParameters lets propagate.
    /// </summary>
    private static ConnectionSettings LoadSettings(IContext context, ISettings action_settings)
    {
        var connector_version = Library.ConnectorVersions.Parse(action_settings[CONNECTOR_VERSION].Value);

        switch (connector_version)
        {
            case Library.ConnectorVersions.Options.V2:
                return LoadOnPremiseConnectionSettings(context, action_settings);
            case Library.ConnectorVersions.Options.Cloud:
                return LoadCloudConnectionSettings(context, action_settings);
            default: throw new Exception($"Connector Version '{connector_version}' is not supported");
        }
    }

    /// <summary>
    /// Requires an absolute service URL. An empty or relative value throws ArgumentException rather
    /// than falling back to a default as the cloud loader does.
    /// </summary>
    private static ConnectionSettings LoadOnPremiseConnectionSettings(IContext context, ISettings connection_settings)
    {
        Library.ConnectorVersions.Parse(connection_settings[CONNECTOR_VERSION].Value);
            
        string service_url = connection_settings[SERVICE_URL].Value;

        if (false == Uri.TryCreate(service_url, UriKind.Absolute, out var service_url_value))
            throw new ArgumentException($"Service URL is not formatted correctly: Value={service_url}");


        // All credential fields are copied whatever the authentication type, so both the login and
        // the OAuth paths find what they read. ConnectorVersion is set to V2 because LoadSettings
        // routes only V2 here.
        ConnectionSettings connection_settings_value = new()
        {
            ServiceUrl = service_url_value,
            AuthenticationType = Authentication.AuthenticationTypes.Parse(connection_settings[AUTHENTICATION_TYPE].Value),
            UserName = connection_settings[USER_NAME].Value,
            Password = connection_settings[PASSWORD].Value,
            ClientId = connection_settings[CLIENT_ID].Value,
            ClientSecret = connection_settings[CLIENT_SECRET].Value,
            RedirectUri = connection_settings[REDIRECT_URI].Value,
            ConnectorVersion = Library.ConnectorVersions.Options.V2,
            CustomerId = connection_settings[CUSTOMER_ID].Value,
            LibraryId = connection_settings[LIBRARY_ID].Value,
            AccessLevel = Common.AccessLevelNames.Parse(connection_settings[ACCESS_LEVEL].Value)
        };

        // Only OAuth reads the grant type. For login, GrantType keeps its default, which nothing
        // on the login path reads. The with expression produces a modified copy of the record.
        if(connection_settings_value.AuthenticationType == Authentication.AuthenticationTypes.Options.OAuth)
        {
            connection_settings_value = connection_settings_value with
            {
                ClientId = connection_settings[CLIENT_ID].Value,
                ClientSecret = connection_settings[CLIENT_SECRET].Value,
                GrantType = OAuthGrantTypes.Parse(connection_settings[AUTHORISATION_TYPE].Value),
                RedirectUri = connection_settings[REDIRECT_URI].Value
            };
        }

        return connection_settings_value;
    }

    /// <summary>
    /// Cloud connections always use OAuth, so the user name, password and authentication type
    /// settings are ignored.
    /// </summary>
    private static ConnectionSettings LoadCloudConnectionSettings(IContext context, ISettings connection_settings)
    {
        string service_url = connection_settings[SERVICE_URL].Value;

        // An empty Service URL falls back to the built-in cloud root URL, so the setting is
        // optional for cloud; a non-empty but malformed value still throws.
        if (string.IsNullOrEmpty(service_url)) service_url = PriraTor.iManageWork.RestApi.Constants.CLOUD_ROOT_URL;

        if (false == Uri.TryCreate(service_url, UriKind.Absolute, out var service_url_value))
            throw new ArgumentException($"Service URL is not formatted correctly: Value={service_url}");


        // Client ID and secret are set in code rather than read from settings, so the Client ID
        // and Client Secret settings have no effect for cloud.
        return new()
        {
            ServiceUrl = service_url_value,
            AuthenticationType = iManageWork.Authentication.AuthenticationTypes.Options.OAuth,
            GrantType = OAuthGrantTypes.Parse(connection_settings[AUTHORISATION_TYPE].Value),
            ClientId = "<cloud-client-id>",
            ClientSecret = "<cloud-client-secret>",
            ConnectorVersion = Library.ConnectorVersions.Options.Cloud,
            CustomerId = connection_settings[CUSTOMER_ID].Value,
            LibraryId = connection_settings[LIBRARY_ID].Value,
            RedirectUri = connection_settings[REDIRECT_URI].Value,
            AccessLevel = Common.AccessLevelNames.Parse(connection_settings[ACCESS_LEVEL].Value)
        };
    }

    /// <summary>
    /// Cloud uses fixed endpoints, while other versions derive them from the service URL.
    /// </summary>
    internal static (Uri AuthorisationEndpoint, Uri TokenEndpoint) GetOAuthAuthenticationUrls(ConnectionSettings auth_settings)
    {
        if(auth_settings.ConnectorVersion == Library.ConnectorVersions.Options.Cloud)
        {
            return
            (
                new Uri(PriraTor.iManageWork.RestApi.Constants.CLOUD_AUTHORISATION_ENDPOINT),
                new Uri(PriraTor.iManageWork.RestApi.Constants.CLOUD_TOKEN_ENDPOINT)
            );
        }

        return
        (
            new Uri(auth_settings.ServiceUrl, "login/oauth2/authorize"),
            new Uri(auth_settings.ServiceUrl, "login/oauth2/access_token")
        );
    }



    /// <summary>
    /// Any authentication type other than OAuth, including an unrecognised one, falls back to the
    /// login handler.
    /// </summary>
    private static IAuthenticationHandler CreateAuthenticationHandler(IContext context, ConnectionSettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation)
    {
        switch (connection_settings.AuthenticationType)
        {
            case iManageWork.Authentication.AuthenticationTypes.Options.OAuth:
                return CreateOAuthAuthenticationHandler(client_authorisation);
            case iManageWork.Authentication.AuthenticationTypes.Options.Login:
            default:
                return CreateLoginAuthenticationHandler(context.Logger, connection_settings);
        }
    }

    /// <summary>
    /// Takes the user name and password saved in the settings, not the interactive client
    /// authorisation, which this path never reads.
    /// </summary>
    private static LoginAuthenticationHandler CreateLoginAuthenticationHandler(ILogger logger, ConnectionSettings connection_settings)
    {
        return new LoginAuthenticationHandler(connection_settings.ServiceUrl, logger)
        {
            UserName = connection_settings.UserName,
            Password = connection_settings.Password,
            AccessLevel = connection_settings.AccessLevel
        };
    }
    /// <summary>
    /// Succeeds only when the host supplies an OAuth2 authorisation with a non-empty access token.
    /// A null authorisation, another type or a missing token throws ClientUnauthorisedException,
    /// which CreateClient turns into NOT_AUTHORISED.
    /// </summary>
    private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(Sdk.Service.Authorisation.ClientAuthorisation client_authorisation)
    {
        if (client_authorisation is not null && client_authorisation.Type == Sdk.Service.Authorisation.InteractiveAuthorisationTypes.OAuth2)
        {
            if (false == String.IsNullOrEmpty(client_authorisation.OAuth?.AccessToken))
            {
                return new OAuthAuthenticationHandler(client_authorisation);
            }
        }

        throw new ClientUnauthorisedException("Client requires OAuth authorisation");
    }

    /// <summary>
    /// Returns a status instead of throwing, and on OK the caller owns the client and must dispose
    /// it. On failure, error_message holds the message and client is not handed back. max_results
    /// goes straight to the client constructor.
    /// </summary>
    internal StatusCodes CreateClient(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation, out IRestClient client, out string error_message, int max_results = 0, string override_library_id = null)
    {
        client = null;
        error_message = null;

        // Cleared only after the client is fully built, so the finally block disposes a client
        // only when an exception or early return leaves it unreturned.
        var dispose_client = true;

        try
        {
            var auth_settings = LoadSettings(context, connection_settings);

            IAuthenticationHandler authenticationHandler = CreateAuthenticationHandler(context, auth_settings, client_authorisation);

            try
            {
                // V2 and cloud clients take the same arguments and differ only in class. For the
                // library ID, an override of LIB2 with LIB1 configured gives LIB2, while an
                // override that is null or empty gives LIB1.
                switch (auth_settings.ConnectorVersion)
                {
                    case Library.ConnectorVersions.Options.V1:
                        {
                            context.Logger.LogWarning("V1 REST API is no longer supported");

                            error_message = "V1 REST API is no longer supported";
                            return StatusCodes.CONNECTOR_ERROR;
                        }
                    case Library.ConnectorVersions.Options.V2:
                        {
                            var library_id = !String.IsNullOrEmpty(override_library_id)
                                ? override_library_id
                                : auth_settings.LibraryId;

                            client = new RestClientV2(auth_settings.ServiceUrl, context.Logger, authenticationHandler, auth_settings.CustomerId, library_id, max_results);
                            break;
                        }
                    case Library.ConnectorVersions.Options.Cloud:
                        {
                            var library_id = !String.IsNullOrEmpty(override_library_id)
                                ? override_library_id
                                : auth_settings.LibraryId;

                            client = new RestClientCloud(auth_settings.ServiceUrl, context.Logger, authenticationHandler, auth_settings.CustomerId, library_id, max_results);
                            break;
                        }
                }


                dispose_client = false;

                return StatusCodes.OK;
            }
            catch (AggregateException ex)
            {
                // Unwraps aggregated task exceptions so that the typed catches below, in
                // particular the ApiException status filters, see the first underlying exception
                // instead of the wrapper.
                throw ex.Flatten().InnerException;
            }
        }
        catch (ClientUnauthorisedException ex)
        {
            // Raised when OAuth authorisation is missing; it is logged as a warning and reported
            // as NOT_AUTHORISED with its message.
            context.Logger.LogWarning(ex, ex.ToString());

            error_message = ex.Message;

            return StatusCodes.NOT_AUTHORISED;
        }
        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            // HTTP 401 from the API maps to NOT_AUTHORISED and 403 maps to FORBIDDEN, matching the
            // mapping in CheckUserAuth.
            context.Logger.LogWarning(ex, ex.ToString());

            error_message = ex.Message;

            return StatusCodes.NOT_AUTHORISED;
        }
        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            error_message = ex.Message;

            return StatusCodes.FORBIDDEN;
        }
        catch (Exception ex)
        {
            // Every other failure becomes CONNECTOR_ERROR, including an unsupported connector
            // version or a malformed service URL thrown by the settings loaders.
            context.Logger.LogWarning(ex, ex.ToString());

            error_message = ex.Message;

            return StatusCodes.CONNECTOR_ERROR;
        }
        finally
        {
            if (dispose_client)
                client?.Dispose();
        }
    }

    /// <summary>
    /// Tells the host which interactive authorisation to run: user name and password for login, or
    /// endpoints, client details, grant type and scope for OAuth. Settings errors are not caught
    /// here, so an unsupported version or bad URL throws to the caller.
    /// </summary>
    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.InteractiveAuthorisationParameters authorisation_parameters)
    {
        var auth_settings = LoadSettings(context, connection_settings);

        switch (auth_settings.AuthenticationType)
        {
            case iManageWork.Authentication.AuthenticationTypes.Options.Login:
                {
                    authorisation_parameters.Type = Sdk.Service.Authorisation.InteractiveAuthorisationTypes.UserNamePassword;
                    break;
                }
            case iManageWork.Authentication.AuthenticationTypes.Options.OAuth:
                {
                    var (auth_endpoint, token_endpoint) = GetOAuthAuthenticationUrls(auth_settings);

                    authorisation_parameters.Type = Sdk.Service.Authorisation.InteractiveAuthorisationTypes.OAuth2;
                    authorisation_parameters.OAuth2 = new Sdk.Service.Authorisation.OAuth2AuthorisationParameters();
                    authorisation_parameters.OAuth2.AuthorizationEndpointUri = auth_endpoint;
                    authorisation_parameters.OAuth2.TokenEndpointUri = token_endpoint;
                    authorisation_parameters.OAuth2.RedirectUri = auth_settings.RedirectUri;
                    authorisation_parameters.OAuth2.ClientId = auth_settings.ClientId;
                    authorisation_parameters.OAuth2.ClientSecret = auth_settings.ClientSecret;
                    authorisation_parameters.OAuth2.GrantType = ConvertGrantTypes(auth_settings.GrantType);
                    // Scopes come from the configured access level and are joined with single
                    // spaces, the separator OAuth2 uses in its scope parameter.
                    authorisation_parameters.OAuth2.Scope = string.Join(" ", PriraTor.iManageWork.RestApi.OAuthScopes.FromAccessLevel(auth_settings.AccessLevel));

                    break;
                }
        }

        return true;

        // Maps the integration library's grant type to the host's. Authorisation code becomes
        // PKCE, implicit stays implicit, and anything else throws.
        Sdk.Service.Authorisation.OAuth2GrantTypes ConvertGrantTypes(Integrations.Authentication.OAuth2.OAuth2GrantTypes grant_type)
        {
            switch (grant_type)
            {
                case Integrations.Authentication.OAuth2.OAuth2GrantTypes.AuthorisationCode:
                    {
                        return Sdk.Service.Authorisation.OAuth2GrantTypes.PKCE;
                    }
                case Integrations.Authentication.OAuth2.OAuth2GrantTypes.Implicit:
                    {
                        return Sdk.Service.Authorisation.OAuth2GrantTypes.Implicit;
                    }
                    
                default: throw new Exception($"OAuth Authorisation method '{grant_type}' is not supported");
            }
        }
    }

    /// <summary>
    /// Builds a client from the stored settings and authorisation, then makes one real request. A
    /// failed CreateClient status is returned unchanged with its message.
    /// </summary>
    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, Sdk.Service.Authorisation.ClientAuthorisation client_authorisation)
    {
        IRestClient? rest_client = null;

        try
        {
            IRestClient client;

            string error_message;

            var status = CreateClient(context, connection_settings, client_authorisation, out client, out error_message);

            if(status != StatusCodes.OK) return new ActionResult(status, error_message);

            // Assigned only after a successful CreateClient, so the finally block disposes exactly
            // the client this method owns.
            rest_client = client;

            // We only need to know that the server returns a 200 response - even if it's an empty collection

            try
            {
                // Blocks until the classes request finishes. Any API error surfaces in the catches
                // below, with 401 and 403 mapped as in CreateClient.
                rest_client.GetClassesAsync().GetAwaiter().GetResult();
            }
            catch(AggregateException ex)
            {
                throw ex.Flatten().InnerException;
            }

            return new ActionResult(StatusCodes.OK, null);
        }
        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            return new ActionResult(StatusCodes.NOT_AUTHORISED, ex.Message);
        }
        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            return new ActionResult(StatusCodes.FORBIDDEN, ex.Message);
        }
        catch (Exception ex)
        {
            context.Logger.LogWarning(ex, ex.ToString());

            return new ActionResult(StatusCodes.CONNECTOR_ERROR, ex.Message);
        }
        finally
        {
            rest_client?.Dispose();
        }
    }

    /// <summary>
    /// Does no work and always reports healthy.
    /// </summary>
    public bool Heartbeat(IBasicContext context)
    {
        return true;
    }

    /// <summary>
    /// Registers no services; loading always succeeds.
    /// </summary>
    public bool Load(IBasicContext context, IServiceCollection service_collection)
    {
        return true;
    }

    /// <summary>
    /// Holds nothing to release, so unloading always succeeds.
    /// </summary>
    public bool Unload(IBasicContext context)
    {
        return true;
    }
}
