/*
 * Plugs a connector into a host SDK by declaring connection settings, turning them into connection
 * options and building an authenticated HTTP API client for the registered actions.
 * ParseConnectionSettings checks the server URL and fetches the OAuth endpoints from the server
 * with a blocking call. It then builds OIDC options that use the token exchange grant.
 * CreateApiClient, GetAuthenticationOptions and TestConnection all start from that parse, so each
 * of them re-reads the settings and queries the server again. RegisterActions receives the
 * connector itself as its IApiClientFactory, so every action it registers gets its client through
 * CreateApiClient.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using PriraTor.Connectors.ObjectiveWebTalkPlus.Ralrotro;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Authentication;
using PriraTor.Connectors.ObjectiveWebTalkPlus.Client.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.ObjectiveEcmApi;
using PriraTor.ObjectiveEcmApi.Authentication;
using PriraTor.ObjectiveEcmApi.Models;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.ObjectiveWebTalkPlus.Client;

/// <summary>
/// Besides the constant keys and the fixed Id and name properties, the class holds no fields, so
/// nothing is cached between calls.
/// </summary>
internal class NexusConnector : IConnector
											, IAuthenticationFeature
											, IApiClientFactory
											, IConnectionTestFeature
{
	/// <summary>
	/// These keys both declare the settings in SettingDefinitions and read them back in
	/// ParseConnectionSettings, so a key must stay the same in both places or the lookup no longer
	/// finds the value.
	/// </summary>
	private const string SERVER_URL = "ServerUrl";
	private const string CLIENT_ID = "ClientId";
	private const string CLIENT_SECRET = "ClientSecret";
	private const string IMPERSONATE_USER = "ImpersonateUser";
	private const string IGNORE_SSL_CERT_ERRORS = "IgnoreSslCertificateErrors";

	public string Id { get; } = "Objective.Nexus";
	public string Description { get; } = "Objective Nexus";
	public string DisplayName { get; } = "Objective Nexus";
	public string DocumentationPath { get; } = $"https://docs.vendor.example/desktop-server/{Version.Major}.{Version.Minor}/objective-nexus";

	/// <summary>
	/// The version is read once per type from the assembly holding Connector, and only its major
	/// and minor parts go into DocumentationPath.
	/// </summary>
	private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version;

	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		// The feature is built with the basic context's logger and shared by the document upload
		// action and the conditional RALROTRO registrations.
		var ralrotro_feature = new RalrotroFeature(context.Logger);
		// Passing this makes every action create its clients through CreateApiClient below.
		var register_actions = new RegisterActions(this, ralrotro_feature);
		register_actions.Register(actions);
	}

	public bool SettingDefinitions(IContext context, ISettings connection_settings)
	{
		// The server URL defaults to an empty string, which ParseUriSetting rejects as required,
		// so a new connection cannot produce a client until the field is filled in. The checkbox
		// stores "true" or "false" and starts unchecked.
		connection_settings.AddTextSetting(SERVER_URL, "Server URL", "Enter the Objective application server URL (i.e. https://objective.local:443/)", ConnectorTextBoxValidations.None, "", "", "");
		connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the client registered in the authorisation server", ConnectorTextBoxValidations.None, "", null, null);
		connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the client registered in the authorisation server", "", null, null);
		connection_settings.AddTextSetting(IMPERSONATE_USER, "Impersonate User", "The user to impersonate when using Token Exchange grant type", ConnectorTextBoxValidations.None, "", "", "");
		connection_settings.AddCheckBoxSetting(IGNORE_SSL_CERT_ERRORS, "Ignore SSL Certificate Errors", "Do not use this unless you know what you are doing", "true", "false", false, null, null);
		return true;
	}

	/// <summary>
	/// Throws when the server URL is missing or invalid and when the endpoint query fails, and
	/// callers catch this. Every call makes a network round trip to discover the token endpoint.
	/// </summary>
	private ConnectionOptions ParseConnectionSettings(IContext context, ISettings settings)
	{
		var server_url = ParseUriSetting(settings[SERVER_URL], required: true);
		var ignore_ssl_cert_errors = settings[IGNORE_SSL_CERT_ERRORS].Checked;
		// Endpoint discovery runs before any API client exists, so it builds its own handler with
		// the same SSL setting.
		var oauth_endpoints = QueryOAuthEndpoints(context.Logger, server_url, ignore_ssl_cert_errors);

		// The client ID and secret are read as given, while the impersonated user goes through
		// placeholder replacement, so the token exchange subject can differ per context.
		var oidc_options = new OidcAuthenticationOptions
		{
			GrantType = OAuth2GrantTypes.TokenExchange,
			TokenEndpoint = oauth_endpoints.TokenEndpoint,
			IgnoreSslCertificateErrors = ignore_ssl_cert_errors,
			ClientId = settings[CLIENT_ID].Value,
			ClientSecret = settings[CLIENT_SECRET].Value,
			Subject = context.ReplacePlaceholders(settings[IMPERSONATE_USER].Value),
		};
		var connection_options = new ConnectionOptions
		{
			ServerUrl = server_url,
			AuthenticationType = AuthenticationTypes.OpenIdConnect,
			AuthenticationOptions = oidc_options,
			IgnoreSslCertificateErrors = ignore_ssl_cert_errors,
		};
		return connection_options;
	}

	/// <summary>
	/// Returns null only when the value is empty and not required. A value without a scheme, such
	/// as "host/path", fails the absolute parse, and its text is put into the exception message.
	/// </summary>
	private static Uri ParseUriSetting(ISetting setting, bool required)
	{
		if (string.IsNullOrEmpty(setting.Value))
		{
			if (required == false)
				return null;

			throw new Exception($"{setting.DisplayName} is required");
		}

		if (Uri.TryCreate(setting.Value, UriKind.Absolute, out Uri url))
			return url;

		throw new Exception($"{setting.DisplayName} value '{setting.Value}' is not a valid URL");
	}

	/// <summary>
	/// Wraps the OIDC options in a chain: they are mapped to OAuth2 options, a handler comes from
	/// the IOAuth2AuthenticationHandlerFactory in the context's services, that handler is adapted,
	/// and the result is wrapped in OAuthAuthenticationHandler. The context must provide that
	/// factory service.
	/// </summary>
	private static OAuthAuthenticationHandler CreateOidcAuthenticationHandler(IContext context, OidcAuthenticationOptions oidc_options)
	{
		var oauth2_options = GetAuthenticationOptionsCore(oidc_options);
		var handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
		var oidc_handler = new OidcAuthenticationHandlerAdapter(handler_factory.Create(oauth2_options));
		var oauth_handler = new OAuthAuthenticationHandler(oidc_handler);
		return oauth_handler;
	}

	/// <summary>
	/// This method returns only Success or Disabled. A failed parse gives Disabled with a null
	/// client and the exception message, while exceptions raised after parsing propagate to the
	/// caller.
	/// </summary>
	public ActionResult CreateApiClient(IContext context, ISettings connection_settings, out EcmHttpClient objective_client, out string error_message)
	{
		objective_client = null;
		error_message = null;

		ConnectionOptions connection_options;
		try
		{
			connection_options = ParseConnectionSettings(context, connection_settings);
		}
		catch (Exception ex)
		{
			// The full exception goes to the log, and only its message reaches the caller.
			context.Logger.LogWarning(ex, ex.ToString());
			error_message = ex.Message;
			return ActionResult.Disabled;
		}

		var ecm_handler = new EcmHttpClientHandler(context.Logger)
		{
			IgnoreSslCertificateErrors = connection_options.IgnoreSslCertificateErrors,
		};

		// The cast holds because ParseConnectionSettings always stores OidcAuthenticationOptions.
		var oidc_options = (OidcAuthenticationOptions)connection_options.AuthenticationOptions;
		var oauth_handler = CreateOidcAuthenticationHandler(context, oidc_options);
		var ecm_factory = new EcmHttpClientFactory(context.Logger);
		objective_client = ecm_factory.Create(connection_options.ServerUrl, ecm_handler, oauth_handler);
		return ActionResult.Success;
	}

	/// <summary>
	/// The heartbeat reports success without contacting the server.
	/// </summary>
	public ActionResult Heartbeat(IBasicContext context)
	{
		return ActionResult.Success;
	}

	public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
	{
		// Load only registers the shared UI services, and Unload has nothing to release.
		service_collection.AddSharedUI();
		return ActionResult.Success;
	}

	public ActionResult Unload(IBasicContext context)
	{
		return ActionResult.Success;
	}

	/// <summary>
	/// Instead of throwing on any failure, including an unreachable server during endpoint
	/// discovery, it logs a warning and returns null, so callers must check for null.
	/// </summary>
	public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
	{
		try
		{
			var connection_options = ParseConnectionSettings(context, connection_settings);
			return GetAuthenticationOptionsCore(connection_options.AuthenticationOptions);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			return null;
		}
	}

	/// <summary>
	/// The client authenticates to the token endpoint with basic auth, and the scope is fixed to
	/// offline_access, which under OAuth2 asks for a refresh token. ParseConnectionSettings never
	/// sets RedirectUri, so DesktopRedirectUri carries whatever the options object holds by
	/// default.
	/// </summary>
	private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(IAuthenticationOptions authentication_options)
	{
		var options = (OidcAuthenticationOptions)authentication_options;
		var oauth2_options = new OAuth2AuthenticationOptions
		{
			GrantType= options.GrantType,
			TokenEndpointUri = options.TokenEndpoint,
			ClientAuthenticationMethod = ClientAuthenticationMethods.BasicAuth,
			ClientId = options.ClientId,
			ClientSecret = options.ClientSecret,
			Subject = options.Subject,
			DesktopRedirectUri = options.RedirectUri,
			IgnoreSslCertificateErrors = options.IgnoreSslCertificateErrors,
			Scope = ["offline_access"],
		};
		return oauth2_options;
	}

	/// <summary>
	/// The temporary handler and query object are disposed once the endpoints have been read. The
	/// call blocks on the async query with a default token, so it cannot be cancelled.
	/// </summary>
	private static OAuthEndpoints QueryOAuthEndpoints(Microsoft.Extensions.Logging.ILogger logger, Uri server_url, bool ignore_ssl_certificate_errors)
	{
		using var ecm_handler = new EcmHttpClientHandler(logger)
		{
			IgnoreSslCertificateErrors = ignore_ssl_certificate_errors,
		};
		using var query_oauth_endpoints = new QueryOAuthEndpoints(logger, ecm_handler, server_url);
		return query_oauth_endpoints.Query(default).GetAwaiter().GetResult();
	}

	/// <summary>
	/// A connection counts as working when the server answers the current-user request with the
	/// acquired token. The user returned is discarded.
	/// </summary>
	public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
	{
		try
		{
			var res = CreateApiClient(context, connection_settings, out var objective_client, out var error_message);
			// Disabled and Warning become a plain failure carrying the message, while Cancel
			// becomes an exception, so it leaves through the rethrow below.
			if (res == ActionResult.Disabled || res == ActionResult.Warning)
				return (false, error_message);
			if (res == ActionResult.Cancel)
				throw new OperationCanceledException(error_message);

			// The client exists only for this test and is disposed when the block ends.
			using (objective_client)
			{
				var _ = await objective_client.GetCurrentUserAsync().ConfigureAwait(false);
				return (true, string.Empty);
			}
		}
		catch (OperationCanceledException)
		{
			throw;
		}
		catch (Exception ex)
		{
			context.Logger.LogError("Test conneciton failed. Ex={ex}", ex);
			return (false, ex.Message);
		}
	}
}

/// <summary>
/// Each registration passes a factory lambda, so a new action object is built each time the host
/// creates one, and all of them share the same client factory.
/// </summary>
internal class RegisterActions
{
	private readonly IApiClientFactory _clientFactory;
	private readonly RalrotroFeature _ralrotroFeature;

	public RegisterActions(IApiClientFactory client_factory, RalrotroFeature ralrotro_feature)
	{
		_clientFactory = client_factory;
		_ralrotroFeature = ralrotro_feature;
	}

	public void Register(IConnectorActions actions)
	{
		// JobImportDocumentsProvider is registered under two interfaces with the same action name
		// "ImportDocuments".
		actions.RegisterType<IJobImportDocument, JobImportDocumentProvider>(() => new JobImportDocumentProvider(_clientFactory), new ActionDescription("ImportDocument", "Import Document"));
		actions.RegisterType<IJobImportDocuments, JobImportDocumentsProvider>(() => new JobImportDocumentsProvider(_clientFactory), new ActionDescription("ImportDocuments", "Import Documents"));
		actions.RegisterType<IRoutingImportDocuments, JobImportDocumentsProvider>(() => new JobImportDocumentsProvider(_clientFactory), new ActionDescription("ImportDocuments", "Import Documents"));
		// Of these registrations, only DocumentUpload receives the shared feature, and the other
		// upload variants get just the client factory.
		actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(() => new DocumentUpload(_clientFactory, _ralrotroFeature), new ActionDescription("DocumentUpload", "Document Upload"));
		actions.RegisterType<IAsyncUploadDocument, NewDocumentUpload>(() => new NewDocumentUpload(_clientFactory), new ActionDescription("NewDocument", "New Document"));
		actions.RegisterType<IAsyncUploadDocument, NewDocumentVersionUpload>(() => new NewDocumentVersionUpload(_clientFactory), new ActionDescription("NewDocumentVersion", "New Document Version"));
		actions.RegisterType<IAsyncUploadDocument, UploadMetadataOnly>(() => new UploadMetadataOnly(_clientFactory), new ActionDescription("UpdateMetadataOnly", "Update Metadata Only"));
		// One browse class serves three actions, and the handler object passed in decides what is
		// browsed.
		actions.RegisterType<IKfiBrowse, BrowseDocumentTypes>(() => new BrowseDocumentTypes(_clientFactory, new CatalogueTypeBrowseHandler()), new ActionDescription("BrowseCatalogueTypes", "Browse Catalogue Types"));
		actions.RegisterType<IKfiBrowse, BrowseDocumentTypes>(() => new BrowseDocumentTypes(_clientFactory, new CatalogueFieldBrowseHandler()), new ActionDescription("BrowseCatalogueFields", "Browse Catalogue Fields"));
		actions.RegisterType<IKfiBrowse, BrowseDocumentTypes>(() => new BrowseDocumentTypes(_clientFactory, new DocumentTypeBrowseHandler()), new ActionDescription("BrowseDocumentTypes", "Browse Document Types"));
		actions.RegisterType<IKfiBrowse, BrowseFoldersAndFiles>(() => new BrowseFoldersAndFiles(_clientFactory), new ActionDescription("BrowseFoldersAndFiles", "Browse Folders And Files"));
		// BrowseMembers works the same way, with the group or user handler choosing which members
		// are listed.
		actions.RegisterType<IKfiBrowse, BrowseMembers>(() => new BrowseMembers(_clientFactory, new GroupBrowseHandler()), new ActionDescription("BrowseGroups", "Browse Groups"));
		actions.RegisterType<IKfiBrowse, BrowseMembers>(() => new BrowseMembers(_clientFactory, new UserBrowseHandler()), new ActionDescription("BrowseUsers", "Browse Users"));
		actions.RegisterType<IAsyncKfiBrowse, BrowseFieldValidValues>(() => new BrowseFieldValidValues(_clientFactory), new ActionDescription("BrowseFieldValidValues", "Browse Field Valid Values"));
		actions.RegisterType<IKfiBrowse, BrowseKeywords>(() => new BrowseKeywords(_clientFactory), new ActionDescription("BrowseKeywords", "Browse Keywords"));
		actions.RegisterType<IKfiBrowse, SearchObjects>(() => new SearchObjects(_clientFactory), new ActionDescription("SearchObjects", "Search For Objects"));
		actions.RegisterType<IKfiBrowse, BrowseWorkflows>(() => new BrowseWorkflows(_clientFactory), new ActionDescription("BrowseWorkflows", "Browse Workflows"));
		actions.RegisterType<IAsyncKfiBrowse, LookupCurrentUserId>(() => new LookupCurrentUserId(_clientFactory), new ActionDescription("LookupCurrentUserId", "Lookup Current User Id"));
		actions.RegisterType<IAsyncKfiBrowse, LookupObjectProperties>(() => new LookupObjectProperties(_clientFactory), new ActionDescription("LookupObjectProperties", "Lookup Object Properties"));
		// The RALROTRO browse actions are registered only when the feature reports enabled at
		// registration time; enabling it later has no effect until actions are registered again.
		if (_ralrotroFeature.IsEnabled)
		{
			actions.RegisterType<IAsyncKfiBrowse, BrowseRalrotroDocumentTypes>(() => new BrowseRalrotroDocumentTypes(_clientFactory), new ActionDescription("BrowseRalrotroDocumentTypes", "Browse RALROTRO Document Types"));
			actions.RegisterType<IAsyncKfiBrowse, BrowseRalrotroWorkgroups>(() => new BrowseRalrotroWorkgroups(_clientFactory), new ActionDescription("BrowseRalrotroWorkgroups", "Browse RALROTRO Workgroups"));
		}
	}
}
