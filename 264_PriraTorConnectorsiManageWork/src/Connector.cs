/*
 * Implements the connector contract for a document management REST service: it declares the
 * connection settings, registers the browse, lookup, search and upload actions, builds OAuth2
 * sign-in parameters and creates and tests REST clients. Settings pass through LoadSettings, which
 * picks the Cloud or on-premise (V2) loader from the ConnectorVersion value and returns a
 * validated ConnectionSettings. CreateClient joins those settings with the caller's OAuth access
 * token to build a RestClientCloud or RestClientV2, turning failures into SDK status codes instead
 * of throwing. CheckUserAuthAsync uses CreateClient, makes one request and disposes the client it
 * created on every path.
 */
using System.Net;

using PriraTor.Connectors.iManageWork.Actions;
using PriraTor.Connectors.iManageWork.Authentication;
using PriraTor.Connectors.iManageWork.Common;
using PriraTor.Connectors.iManageWork.Library;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Authentication;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Connectors.OAuthProxy;

namespace PriraTor.Connectors.iManageWork;

/// <summary>
/// iManage connector.
/// </summary>
internal class Connector : IConnector
{
	/// <summary>
    /// Id of the component.
    /// </summary>
    public string Id { get; } = "iManageWork";

	/// <summary>
    /// Display name of the component.
    /// </summary>
    public string DisplayName { get; } = "iManage Work";

	/// <summary>
    /// Description of the component.
    /// </summary>
    public string Description { get; } = "iManage Work connector";

    // Settings 
    private const string SERVICE_URL = "ServiceUrl";
    /// <summary>
    /// These keys are shared by SettingDefinitions, which declares each setting under its key, and
    /// by the loaders, which read it back with connection_settings[key]; both sides must keep using
    /// the same text.
    /// </summary>
    private const string CONNECTOR_VERSION = "ConnectorVersion";
    private const string CUSTOMER_ID = "CustomerId";
    private const string LIBRARY_ID = "LibraryId";
    private const string ACCESS_LEVEL = "AccessLevel";
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string REDIRECT_URI = "RedirectUri";
    private const string GRANT_TYPE = "GrantType";
    private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";

    /// <summary>
    /// Register actions (operations) that this connector provides.
    /// </summary>
    /// <param name="context">Connector runtime context.</param>
    /// <param name="actions">Register supported actions by calling actions.RegisterType.</param>
    public void RegisterActions(IContext context, IConnectorActions actions)
    {
        // Each registration pairs an action interface with a factory lambda that builds a new
        // action holding this connector, plus a name and description. One name can appear under
        // different interfaces; for example, CustomAttribute is registered both as an ILookup and
        // as an ISearch.
        actions.RegisterType<IBrowse, DocumentAndFolderBrowse>(
				() => new DocumentAndFolderBrowse( this ),
				new ActionDescription( "DocumentAndFolder",
						"Browse for Documents and Folders",
						"Browse for documents, folders and/or workspaces." ) );

		actions.RegisterType<ILookup, LookupCustomAttributes>(
				() => new LookupCustomAttributes( this ),
				new ActionDescription( "CustomAttribute",
						"Lookup Custom Attributes",
						"Lookup custom attributes." ) );

		actions.RegisterType<ILookup, LookupDocumentClasses>(
				() => new LookupDocumentClasses( this ),
				new ActionDescription( "DocumentClass",
						"Lookup Document Classes",
						"Lookup document classes." ) );

		// Every ISearch registration from here on reuses SearchAction, differing only in the
		// strategy object passed to it and in the action name; the two SearchMatters entries
		// differ only in their SearchMattersType value.
		actions.RegisterType<ISearch, SearchAction>(
				() => new SearchAction( this, new SearchCustomAttributes() ),
				new ActionDescription( "CustomAttribute",
						"Search Custom Attributes",
						"Search for custom attributes." ) );

		actions.RegisterType<ISearch, SearchAction>(
				() => new SearchAction( this, new SearchDocumentClasses() ),
				new ActionDescription( "DocumentClass",
						"Search Document Classes",
						"Search for document classes." ) );

		actions.RegisterType<ISearch, SearchAction>(
				() => new SearchAction( this, new SearchDocuments() ),
				new ActionDescription( "Document",
						"Search for Documents",
						"Search for documents." ) );

		actions.RegisterType<ISearch, SearchAction>(
				() => new SearchAction( this, new SearchFolders() ),
				new ActionDescription( "Folder",
						"Search for Folders",
						"Search for folders." ) );

		actions.RegisterType<ISearch, SearchAction>(
				() => new SearchAction( this, new SearchUsers() ),
				new ActionDescription( "User",
						"Search for Users",
						"Search for users." ) );

		actions.RegisterType<ISearch, SearchAction>(
				() => new SearchAction( this, new SearchMatters( SearchMattersType.MyMatters ) ),
				new ActionDescription( "MyMatters",
						"Search for My Matters",
						"Search for a Workspace in My Matters." ) );

		actions.RegisterType<ISearch, SearchAction>(
				() => new SearchAction( this, new SearchMatters( SearchMattersType.RecentMatters ) ),
				new ActionDescription( "RecentMatters",
						"Search for Recent Matters",
						"Search for a Workspace in Recent Matters." ) );

		actions.RegisterType<ISearch, SearchAction>(
				() => new SearchAction( this, new SearchWorkspaces() ),
				new ActionDescription( "Workspace",
						"Search for Workspaces",
						"Search for workspaces." ) );

        actions.RegisterType<IUpload, DocumentUpload>(
                () => new DocumentUpload(this),
                new ActionDescription("UploadDocument",
                        "Upload Document",
                        "Upload a New Document or Revised Document."));
    }

    /// <summary>
    /// Define the connection settings of this connector.
    /// </summary>
    /// <param name="context">Connector runtime context.</param>
    /// <param name="connection_settings">Connection settings.</param>
    /// <returns>true if successfully registered otherwise false.</returns>
    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
        // Cloud is the default version. With it selected, LoadCloudConnectionSettings fills an
        // empty Service URL with the cloud root URL and takes the client id and secret from fixed
        // values rather than from the Client ID and Client Secret settings below.
        connection_settings.AddListSetting(CONNECTOR_VERSION, "Connector API Version", "The API version of the connector to use, default is Cloud.", "Cloud", ConnectorVersions.CONNECTOR_VERSIONS);

        // No validation happens at definition time; the on-premise loader rejects a value that is
        // not an absolute URI, while the cloud loader first substitutes its default for an empty
        // value.
        connection_settings.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for iManage Work Server", TextBoxValidations.None, "");
        connection_settings.AddTextSetting(CUSTOMER_ID, "Customer ID", "The Customer ID for the iManage Work Cloud Account", TextBoxValidations.None, "");
        connection_settings.AddTextSetting(LIBRARY_ID, "Library ID", "The Library ID for the iManage Work Cloud Account", TextBoxValidations.None, "");
        // The chosen level is parsed by AccessLevelNames.Parse in both loaders and later sets the
        // OAuth scope through OAuthScopes.FromAccessLevel.
        connection_settings.AddListSetting(ACCESS_LEVEL, "Access Level", "Type of access level. Default is User for normal operations. Admin is for administrative operations such as Supervised Import", "user", AccessLevelNames.All);        
        connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the application registered on the iManage Work Server", TextBoxValidations.None, "");
        connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the application registered on the iManage Work Server", "");
        // Both loaders require an absolute URI here; a relative value such as "/callback" throws
        // ArgumentException, while the default passes.
        connection_settings.AddTextSetting(REDIRECT_URI, "Redirect URI", "Redirect URI of the application registered on the iManage Work Server", TextBoxValidations.None, "https://localhost/api/integrations/oAuthCallback");
        connection_settings.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth authorisation type to use, default is Authorization Code", "Authorization Code", OAuthGrantTypes.ALL);
        // The loaders read this through Checked; the flag goes to every REST client, and to the
        // OAuth2 parameters for on-premise sign-in only.
        connection_settings.AddCheckBoxSetting(IGNORE_SSL_CERT_ERRORS, "Ignore SSL Certificate Errors", "Not recommended. Ignores SSL certificate errors such as expiry and invalid name", "true", "false", false);

        // Always reports success; no value is checked here.
        return true;
    }

    // Load the connection settings for the configured connector version.
    private static ConnectionSettings LoadSettings(IContext context, ISettings action_settings)
    {
        // Only Cloud and V2 are handled; any other parsed version throws. CreateClient calls this
        // inside its try block, so there the exception becomes Failed, whereas
        // InteractiveAuthorisationParameters lets it propagate.
        var connector_version = ConnectorVersions.Parse( action_settings[CONNECTOR_VERSION].Value );

        return connector_version switch
        {
            ConnectorVersions.Options.Cloud => LoadCloudConnectionSettings( context, action_settings ),
            ConnectorVersions.Options.V2 => LoadOnPremiseConnectionSettings( context, action_settings ),
            _ => throw new Exception( $"Connector Version '{connector_version}' is not supported" )
        };
    }

    /// <summary>
    /// Reads the on-premise (V2) settings. Unlike the cloud loader, the Service URL has no default,
    /// so an empty value fails the absolute-URI check and throws ArgumentException.
    /// </summary>
    private static ConnectionSettings LoadOnPremiseConnectionSettings(IContext context, ISettings connection_settings)
    {
        var version = ConnectorVersions.Parse(connection_settings[CONNECTOR_VERSION].Value);

        // Service URL
        var service_url = connection_settings[SERVICE_URL].Value;
        if (!Uri.TryCreate(service_url, UriKind.Absolute, out Uri service_url_uri))
            throw new ArgumentException("Service URL is not formatted correctly: Value=" + service_url);

        var redirect_uri = connection_settings[REDIRECT_URI].Value;
        if (!Uri.TryCreate(redirect_uri, UriKind.Absolute, out Uri redirect_uri_uri))
            throw new ArgumentException($"Redirect URI is not formatted correctly: Value={redirect_uri}");

		// ConnectorVersion is set to V2 directly rather than from the parsed value, and the client
		// id and secret come from the settings.
		return new ConnectionSettings
        {
            AccessLevel = AccessLevelNames.Parse(connection_settings[ACCESS_LEVEL].Value),
            ClientId = connection_settings[CLIENT_ID].Value,
            ClientSecret = connection_settings[CLIENT_SECRET].Value,
            ConnectorVersion = ConnectorVersions.Options.V2,
            CustomerId = connection_settings[CUSTOMER_ID].Value,
            GrantType = OAuthGrantTypes.Parse(connection_settings[GRANT_TYPE].Value),
            IgnoreSslCertificateErrors = connection_settings[IGNORE_SSL_CERT_ERRORS].Checked,
            LibraryId = connection_settings[LIBRARY_ID].Value,
            RedirectUri = redirect_uri_uri,
            ServiceUrl = service_url_uri,
        };
    }
    
    /// <summary>
    /// Reads the cloud settings. An empty Service URL falls back to Constants.CLOUD_ROOT_URL before
    /// the same absolute-URI check; a non-empty value replaces that default.
    /// </summary>
    private static ConnectionSettings LoadCloudConnectionSettings(IContext context, ISettings connection_settings)
    {
        // Service URL
        var service_url = connection_settings[SERVICE_URL].Value;
        if (string.IsNullOrEmpty( service_url ))
            service_url = Constants.CLOUD_ROOT_URL;

        if (!Uri.TryCreate(service_url, UriKind.Absolute, out Uri service_url_uri))
            throw new ArgumentException("Service URL is not formatted correctly: Value=" + service_url);

        var redirect_uri = connection_settings[REDIRECT_URI].Value;
        if (!Uri.TryCreate(redirect_uri, UriKind.Absolute, out Uri redirect_uri_uri))
            throw new ArgumentException($"Redirect URI is not formatted correctly: Value={redirect_uri}");

		// The client id and secret are fixed strings here, so the Client ID and Client Secret
		// settings have no effect in cloud mode; these values feed GetCloudAuthorisationOptions.
		return new ConnectionSettings
        {
            AccessLevel = AccessLevelNames.Parse(connection_settings[ACCESS_LEVEL].Value),
            ClientId = "YOUR_CLOUD_CLIENT_ID",
            ClientSecret = "YOUR_CLOUD_CLIENT_SECRET",
            ConnectorVersion = ConnectorVersions.Options.Cloud,
            CustomerId = connection_settings[CUSTOMER_ID].Value,
            GrantType = OAuthGrantTypes.Parse(connection_settings[GRANT_TYPE].Value),
            IgnoreSslCertificateErrors = connection_settings[IGNORE_SSL_CERT_ERRORS].Checked,
            LibraryId = connection_settings[LIBRARY_ID].Value,
            RedirectUri = redirect_uri_uri,
            ServiceUrl = service_url_uri,
        };
    }

    /// <summary>Test the user is authenticated to connect to the runtime environment.</summary>
    /// <param name="context">Connector runtime context.</param>
    /// <param name="client_authorisation">Client authorisation context.</param>
    /// <param name="cancellation_token">Cancellation token.</param>
    /// <returns>Result of check.</returns>
    public async Task<ActionResult> CheckUserAuthAsync( IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, CancellationToken cancellation_token )
    {
        // Local aliases naming the four outcomes this method returns.
        const StatusCodes SUCCESS = StatusCodes.Success;
        const StatusCodes CLIENT_UNAUTHORISED = StatusCodes.VerificationNeeded;
        const StatusCodes FORBIDDEN = StatusCodes.Forbidden;
        const StatusCodes ERROR = StatusCodes.Failed;

        // Declared outside the try so the finally block can dispose whatever client CreateClient
        // produced, on success and on every error path.
        IRestClient? client = null;
        var status = ERROR;
        string? error_message = null;

        try
        {
            // CreateClient reports setting and token problems through its status and error_message
            // instead of throwing; for example, a missing access token yields VerificationNeeded
            // with "Client requires OAuth authorisation".
            status = CreateClient(context, connection_settings, client_authorisation, out client, out error_message);

            if ( status != StatusCodes.Success )
                return new ActionResult( status, error_message ?? "An error occurred setting up a REST client" );

            // On Success the client is non-null: LoadSettings throws for versions other than Cloud
            // and V2, so the switch in CreateClient always assigns one. This one request serves as
            // the connection probe.
            var result = await client!.AdminApi.GetClassesAsync(-1, false, false).ConfigureAwait(false);
            // A response whose status is not Success becomes Failed with a fixed message;
            // ApiException thrown by the call is handled by the catch blocks below.
            if (result.Status.Status == Status.StatusE.Success)
            {
                return new ActionResult()
                {
                    Status = SUCCESS,
                    Message = string.Format("Connection to {0} successful.", connection_settings[SERVICE_URL].Value)
                };
            }
            else
            {
                return new ActionResult()
                {
                    Status = ERROR,
                    Message = "Connection Failed"
                };
            }
        }
        catch ( ApiException ex ) when ( ex.StatusCode == System.Net.HttpStatusCode.Unauthorized )
        {
            // HTTP 401 maps to VerificationNeeded, the same status CreateClient returns for a
            // missing token.
            context.Logger.LogWarning( ex, ex.ToString() );
            return new ActionResult
            {
                Status = CLIENT_UNAUTHORISED,
                Message = ex.Message,
            };
        }
        catch ( ApiException ex ) when ( ex.StatusCode == System.Net.HttpStatusCode.Forbidden )
        {
            // HTTP 403 maps to Forbidden. Unlike GetServiceStatusCode, 404 and 503 are not
            // distinguished here and fall through to Failed.
            context.Logger.LogWarning( ex, ex.ToString() );
            return new ActionResult
            {
                Status = FORBIDDEN,
                Message = ex.Message,
            };
        }
        catch ( Exception ex )
        {
            // Any other exception, including ApiException with another status, is logged and
            // returned as Failed with its message.
            context.Logger.LogWarning( ex, ex.ToString() );
            return new ActionResult( ERROR, ex.Message );
        }
        finally
        {
            client?.Dispose();
        }
    }

    /// <summary>
    /// Builds a REST client for the configured version and hands ownership to the caller, who must
    /// dispose it. It returns Success with a non-null client, or another status with client null
    /// and error_message set; exceptions are caught rather than thrown. A non-empty
    /// override_library_id replaces the configured library id, and max_results is passed to the
    /// client unchanged.
    /// </summary>
    internal StatusCodes CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation, out IRestClient? client, out string? error_message, int max_results = 0, string? override_library_id = null)
    {
        client = null;
        error_message = null;

        // This ownership flag stays true until a client has been assigned, so the finally block
        // disposes on any exception path and leaves a handed-over client alone.
        var dispose_client = true;

        try
        {
            // Settings are loaded before the token check, so a malformed URL is reported as Failed
            // even when the caller also lacks a token.
            var settings = Connector.LoadSettings(context, connection_settings);

            // Setup Authentication Handler
            var authentication = CreateOAuthAuthenticationHandler(client_authorisation);

            switch (settings.ConnectorVersion)
            {
                case ConnectorVersions.Options.V2:
                    // A null or empty override falls back to the configured id; for example,
                    // override "" with LibraryId "L1" uses "L1".
                    var v2_library_id = !string.IsNullOrEmpty(override_library_id) ? override_library_id : settings.LibraryId;
                    client = new RestClientV2(settings.ServiceUrl, context.Logger, authentication, settings.CustomerId, v2_library_id, max_results, settings.IgnoreSslCertificateErrors);
                    break;

                case ConnectorVersions.Options.Cloud:
                    var cloud_library_id = !string.IsNullOrEmpty(override_library_id) ? override_library_id : settings.LibraryId;
                    client = new RestClientCloud(settings.ServiceUrl, context.Logger, authentication, settings.CustomerId, cloud_library_id, max_results, settings.IgnoreSslCertificateErrors);
                    break;
            }

            // This is cleared only after the client is assigned, which passes ownership to the
            // caller.
            dispose_client = false;
            
            return StatusCodes.Success;
        }
        catch ( ClientUnauthorisedException ex )
        {
            // This exception is raised by CreateOAuthAuthenticationHandler when no usable token is
            // present.
            context.Logger.LogWarning( ex, ex.ToString() );
            error_message = ex.Message;
            return StatusCodes.VerificationNeeded;
        }
        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
        {
            context.Logger.LogWarning( ex, ex.ToString() );
            error_message = ex.Message;
            return StatusCodes.VerificationNeeded;
        }
        catch (ApiException ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
        {
            context.Logger.LogWarning( ex, ex.ToString() );
            error_message = ex.Message;
            return StatusCodes.Forbidden;
        }
        catch ( Exception ex )
        {
            context.Logger.LogWarning( ex, ex.ToString() );
            error_message = ex.Message;
            return StatusCodes.Failed;
        }
        finally
        {
            if ( dispose_client )
                client?.Dispose();
        }
    }

	/// <summary>
	/// Accepts the caller's authorisation only when it is OAuth2 and carries a non-empty access
	/// token. A null authorisation, another type, a null OAuth part or an empty token each throw
	/// ClientUnauthorisedException, which CreateClient reports as VerificationNeeded.
	/// </summary>
	private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler( ClientAuthorisation? client_authorisation )
	{
		if ( client_authorisation != null && client_authorisation.Type == InteractiveAuthorisationTypes.OAuth2 &&
                !string.IsNullOrEmpty( client_authorisation.OAuth?.AccessToken ) )
			return new OAuthAuthenticationHandler( client_authorisation );

		throw new ClientUnauthorisedException( "Client requires OAuth authorisation" );
	}

    /// <summary>
    /// Get authorisation parameters (start authorisation UI) called when the authorisation type is set to Prompt.
    /// </summary>
    /// <param name="context">Connector runtime context.</param>
    /// <param name="connection_settings">Connection settings.</param>
    /// <param name="authorisation_parameters">Authentication parameters.</param>
    /// <returns>true if successful otherwise false.</returns>
    public bool InteractiveAuthorisationParameters( IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters )
    {
        // Unlike in CreateClient, setting errors here are not caught and propagate to the caller.
        var settings = Connector.LoadSettings(context, connection_settings);

        authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
        // Only Cloud uses fixed endpoints routed through the OAuth proxy; the other version
        // LoadSettings can return, V2, gets endpoints under its own Service URL.
        authorisation_parameters.OAuth2 = settings.ConnectorVersion == ConnectorVersions.Options.Cloud ? GetCloudAuthorisationOptions( settings ) : GetOnPremiseAuthorisationOptions( settings );

        return true;
    }

    /// <summary>
    /// Cloud sign-in uses fixed authorisation and token endpoints, sends client credentials in the
    /// request body and derives the scope from the access level. MapToProxyService then points the
    /// authorisation endpoint at the proxy, keeping the real endpoint as a forward_to parameter.
    /// IgnoreSslCertificateErrors is not set for cloud.
    /// </summary>
    private static OAuth2AuthorisationParameters GetCloudAuthorisationOptions(ConnectionSettings settings)
    {
        var options = new OAuth2AuthorisationParameters
        {
            AuthorizationEndpointUri = new Uri( Constants.CLOUD_AUTHORISATION_ENDPOINT ),
            ClientAuthenticationMethod = ClientAuthenticationMethods.RequestBody,
            ClientId = settings.ClientId,
            ClientSecret = settings.ClientSecret,
            GrantType = settings.GrantType,
            RedirectUri = settings.RedirectUri,
            Scope = OAuthScopes.FromAccessLevel( settings.AccessLevel ),
            TokenEndpointUri = new Uri( Constants.CLOUD_TOKEN_ENDPOINT )
        }.MapToProxyService();

        return options;
    }

    /// <summary>
    /// On-premise sign-in builds both endpoints relative to the Service URL and passes the SSL flag
    /// through; no proxy mapping is applied.
    /// </summary>
    private static OAuth2AuthorisationParameters GetOnPremiseAuthorisationOptions(ConnectionSettings settings)
    {
        // new Uri(base, relative) resolves like a link: a Service URL ending in /work/ yields
        // /work/login/oauth2/authorize, but one ending in /work, with no trailing slash, has that
        // last segment replaced, yielding /login/oauth2/authorize.
        var options = new OAuth2AuthorisationParameters
        {
            AuthorizationEndpointUri = new Uri(settings.ServiceUrl, "login/oauth2/authorize"),
            ClientAuthenticationMethod = ClientAuthenticationMethods.RequestBody,
            ClientId = settings.ClientId,
            ClientSecret = settings.ClientSecret,
            GrantType = settings.GrantType,
            RedirectUri = settings.RedirectUri,
            Scope = OAuthScopes.FromAccessLevel( settings.AccessLevel ),
            TokenEndpointUri = new Uri( settings.ServiceUrl, "login/oauth2/access_token" ),
            IgnoreSslCertificateErrors = settings.IgnoreSslCertificateErrors
        };

        return options;
    }

    /// <summary>
    /// Heartbeat to keep connector alive.
    /// </summary>
    /// <param name="context">Connector runtime context.</param>
    /// <returns>true if successful otherwise false.</returns>
    public bool Heartbeat(IContext context)
    {
        // No periodic work is done; the connector always reports itself alive.
        return true;
    }

    /// <summary>
    /// Notification to do start up tasks such as initialise resources.
    /// </summary>
    /// <param name="context">Connector runtime context.</param>
    /// <returns>true if successful otherwise false.</returns>
    public bool Load(IContext context)
    {
        // No start-up resources are needed, since CreateClient builds a new client on each call
        // and its caller disposes it.
        return true;
    }

    /// <summary>
    /// Notification to do shutdown tasks such as dispose resources.
    /// </summary>
    /// <param name="context">Connector runtime context.</param>
    /// <returns>true if successful otherwise false.</returns>
    public bool Unload(IContext context)
    {
        // Nothing needs releasing, because the connector keeps no clients or other state between
        // calls.
        return true;
    }
}
