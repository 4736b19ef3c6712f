/*
 * Exposes NetDocuments to the host as a connector: it declares the editable connection settings,
 * registers browse, search and upload actions, builds an authenticated REST client and tests
 * connections. Stored settings flow through LoadConnectionSettings into a ConnectionSettings
 * record, which GetAuthenticationOptionsCore converts into OAuth2 options. CreateClient feeds
 * those options to the host's handler factory and wraps the result in a NetDocumentsClient. Two
 * settings events keep the visibility of the OAuth fields in step with the registration and grant
 * type choices. Actions receive this connector instance and call CreateClient themselves, so every
 * action and the connection test share the same settings resolution.
 */
using PriraTor.Connectors.NetDocuments.ApiClients;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.NetDocuments.Client.Actions;
using PriraTor.Connectors.NetDocuments.Common;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.NetDocuments.Authentication;
using PriraTor.Connectors.Shared.OAuthProxy;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;

namespace PriraTor.Connectors.NetDocuments.Client;

/// <summary>
/// NetDocuments Cloud Content Services connector for PriraTor Server
/// </summary>
public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
{
	/// <summary>
	/// Unique id used to identify this connector - do not change.
	/// </summary>
	public string Id { get; } = "NetDocuments";

	/// <summary>
	/// Name displayed to end users in menus.
	/// </summary>
	public string DisplayName { get; } = "NetDocuments";

	/// <summary>
	/// Description of the connector.
	/// </summary>
	public string Description { get; } = "NetDocuments Cloud Connector";

	/// <summary>
	/// Path of help documentation for the connector.
	/// </summary>
	public string DocumentationPath { get; } = $"https://docs.connector-help.example/desktop-server/{Version.Major}.{Version.Minor}/netdocuments";

	/// <summary>
	/// Assembly version of the connector, read once and used to build the major.minor segment of
	/// DocumentationPath.
	/// </summary>
	private static readonly Version Version = typeof(Connector).Assembly.GetName().Version!;

	/// <summary>
	/// Setting ids used as keys by SettingDefinitions, the visibility handlers and
	/// LoadConnectionSettings; changing one changes the key under which values are stored and read.
	/// </summary>
	private const string REGION = "Region";
	private const string OAUTH_REGISTRATION = "OAuthRegistration";
	private const string CLIENT_ID = "ClientId";
	private const string CLIENT_SECRET = "ClientSecret";
	private const string DESKTOP_REDIRECT_URI = "DesktopRedirectUri";
	private const string REPOSITORY_ID = "RepositoryId";
	private const string GRANT_TYPE = "GrantType";
	private const string INBUILT = "Inbuilt";
	private const string CUSTOM = "Custom";

	/// <summary>
	/// Choices offered for the OAuth Registration list; LoadConnectionSettings treats any value
	/// other than INBUILT as a custom registration.
	/// </summary>
	private static readonly string[] OAUTH_REGISTRATIONS = [ INBUILT, CUSTOM];

	/// <summary>
	/// Register the available actions with the connector.
	/// </summary>
	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		// Each factory passes this connector so the action can call CreateClient with its own
		// settings.
		actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, BrowseContainer>(
			() => new BrowseContainer(this),
			new ActionDescription("BrowseContainers", "Browse Containers", "Browse for a Container."));

		// The four Search registrations share one action type and differ only in the search
		// strategy object and the action id, which must stay distinct.
		actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, Search>(
			() => new Search(this, new SearchRepositoryProfileAttributes()),
			new ActionDescription("SearchRepositoryProfileAttributes", "Search Repository Profile Attributes", "Search for a Repository Profile Attribute."));

		actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, Search>(
			() => new Search(this, new SearchCabinetCustomAttributes()),
			new ActionDescription("SearchCabinetCustomAttributes", "Search Cabinet Custom Attributes", "Search for a Cabinet Custom Attribute."));

		actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, Search>(
			() => new Search(this, new SearchCustomAttributeValues()),
			new ActionDescription("SearchCustomAttributes", "Search Custom Attributes Values", "Search for a Custom Attribute Value."));

		actions.RegisterType<Sdk.Client.Actions.IKfiBrowse, Search>(
			() => new Search(this, new SearchCabinetContainers()),
			new ActionDescription("SearchCabinetContainers", "Search Cabinet Containers", "Search for a Container (Workspace or Folder) within a Cabinet."));

		actions.RegisterType<Sdk.Client.Actions.IAsyncUploadDocument, Actions.DocumentUpload>(
			() => new Actions.DocumentUpload(this),
			new ActionDescription("DocumentUpload", "Upload a Document", "Upload a Document."));
	}

	/// <summary>
	/// Define the settings of the connector - called when the configuration of the connector is edited.
	/// </summary>
	public bool SettingDefinitions(IContext context, ISettings connection_settings)
	{
		connection_settings.AddListSetting(REGION, "Region", "The region your NetDocuments repository is located in",
			ConnectorEditModes.Create | ConnectorEditModes.Edit, defaultValue: ApiRegions.Australia.Name, values: ApiRegions.AllNames);

		connection_settings.AddListSetting(OAUTH_REGISTRATION, "OAuth Registration", "OAuth Registration for the connection to use",
			ConnectorEditModes.Create | ConnectorEditModes.Edit, defaultValue: INBUILT, values: OAUTH_REGISTRATIONS);

		connection_settings.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth grant type to use, default is Authorization Code.",
			ConnectorEditModes.Create | ConnectorEditModes.Edit, defaultValue: "Authorization Code", values: GrantTypeNames.All);

		connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the application registered on NetDocuments",
			ConnectorTextBoxValidations.None, defaultValue: "");

		connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the application registered on NetDocuments",
			defaultValue: "");

		connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI of the application registered on NetDocuments",
			ConnectorTextBoxValidations.None, defaultValue: "http://localhost");

		// An empty value leaves out the whr authorization parameter; with client credentials the
		// value also goes to the token appender.
		connection_settings.AddTextSetting(REPOSITORY_ID, "Repository ID", "Required when Organisational Login or Client Credentials is being used",
			ConnectorTextBoxValidations.None, defaultValue: "");

		// Handlers are attached each time definitions are built; the first sets visibility when
		// the form opens, the second updates it as the user changes a choice.
		connection_settings.InitialisedForEdit += OnInitialiseSettings;
		connection_settings.SettingChanging += OnSettingChanging;

		return true;
	}

	private static void OnInitialiseSettings(object? sender, SettingsInitialisedEventArgs e)
	{
		// Uses the stored values because nothing is being edited yet, so a saved custom
		// registration opens with its fields shown.
		var registrationType = e.ActionSettings[OAUTH_REGISTRATION].Value;
		var grantType = e.ActionSettings[GRANT_TYPE].Value;
		UpdateSettingsVisibility(registrationType, grantType, e.ActionSettings);
	}

	private static void OnSettingChanging(object? sender, SettingChangingEventArgs e)
	{
		var settingId = e.CurrentSetting.Id;
		// Only the two settings that affect visibility are handled; the changing setting's value
		// comes from e.NewValue and the other from the current settings, so the form reflects the
		// pending choice.
		if (settingId == OAUTH_REGISTRATION)
		{
			UpdateSettingsVisibility(e.NewValue, e.ActionSettings[GRANT_TYPE].Value, e.ActionSettings);
		}
		else if (settingId == GRANT_TYPE)
		{
			UpdateSettingsVisibility(e.ActionSettings[OAUTH_REGISTRATION].Value, e.NewValue, e.ActionSettings);
		}
	}

	private static void UpdateSettingsVisibility(string registrationType, string grantType, ISettings connectionSettings)
	{
		// Worked example: Inbuilt gives visible false, hiding grant type, client id and secret
		// while the redirect stays shown; Custom with Authorization Code shows all four; Custom
		// with any other grant type hides the redirect.
		var visible = registrationType == CUSTOM;
		connectionSettings[GRANT_TYPE].Visible = visible;
		connectionSettings[CLIENT_ID].Visible = visible;
		connectionSettings[CLIENT_SECRET].Visible = visible;
		connectionSettings[DESKTOP_REDIRECT_URI].Visible = !visible || grantType == "Authorization Code";
	}

	private static ConnectionSettings LoadConnectionSettings(ISettings actionSettings)
	{
		var regionName = actionSettings[REGION].Value;
		var region = ApiRegions.GetByName(regionName);

		// Inbuilt registration ignores the grant type, client id and secret settings, taking
		// credentials from the region and forcing PKCE through the proxy service.
		var registrationIsInbuilt = actionSettings[OAUTH_REGISTRATION].Value == INBUILT;
		if (registrationIsInbuilt)
		{
			if (!region.HasBuiltInAppRegistration)
			{
				// CreateClient turns this exception into a failed result, but
				// GetAuthenticationOptions lets it propagate to the host.
				throw new Exception($"Inbuilt app registration is not available for {regionName} region. A custom app registration is required");
			}

			return new ConnectionSettings
			{
				ServiceUrl = region.BaseAddress,
				GrantType = OAuth2GrantTypes.AuthorizationCodePkce,
				ClientId = region.ClientId,
				ClientSecret = region.ClientSecret,
				RepositoryId = actionSettings[REPOSITORY_ID].Value,
				DesktopRedirectUri = actionSettings[DESKTOP_REDIRECT_URI].Value,
				UseOAuthProxyService = true
			};
		}
		
		// Custom registration takes every value from the settings and talks to the token endpoints
		// directly, without the proxy.
		return new ConnectionSettings
		{
			ServiceUrl = region.BaseAddress,
			GrantType = GrantTypeNames.Parse(actionSettings[GRANT_TYPE].Value),
			ClientId = actionSettings[CLIENT_ID].Value,
			ClientSecret = actionSettings[CLIENT_SECRET].Value,
			RepositoryId = actionSettings[REPOSITORY_ID].Value,
			DesktopRedirectUri = actionSettings[DESKTOP_REDIRECT_URI].Value,
			UseOAuthProxyService = false
		};
	}

	private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings connectionSettings)
	{
		var options = GetAuthenticationOptionsCore(connectionSettings);
		// The factory is resolved from the host's services and a new handler is created on every
		// call, built from the same options GetAuthenticationOptions returns.
		var factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();

		var handler = factory.Create(options);
		var oauthAuthenticationHandler = new OAuthAuthenticationHandler(handler);
		return oauthAuthenticationHandler;
	}

	/// <summary>
	/// Create an API client to the connector for use by the actions registered in <seealso cref="RegisterActions"/>.
	/// </summary>
	internal bool CreateClient(IContext context, ISettings connectionSettings, out NetDocumentsClient? restClient, int maxResults = 200)
	{
		// Wrapper for actions: on failure restClient is null and the full exception text is shown
		// to the user as an error.
		var (success, message, client) = CreateClient(context, connectionSettings, maxResults);
		restClient = client;
		if (!success)
		{
			context.LogUserErrorMessage(message);
		}
		return success;
	}

	internal (bool success, string message, NetDocumentsClient client) CreateClient(IContext context, ISettings connectionSettings, int maxResults)
	{
		NetDocumentsClient? restClient = null;
		try
		{
			var settings = LoadConnectionSettings(connectionSettings);
			var authenticationHandler = CreateOAuthAuthenticationHandler(context, settings);

			restClient = new NetDocumentsClient(settings.ServiceUrl, context.Logger, authenticationHandler, maxResults);
			return (true, string.Empty, restClient);
		}
		catch (Exception e)
		{
			// Any failure while loading settings or building the handler or client is logged as a
			// warning and returned as (false, details, null), so callers must check success before
			// using the client.
			context.Logger.LogWarning(e, e.Message);
			restClient?.Dispose();
			return (false, e.ToString(), null!);
		}
	}

	/// <summary>
	/// The Heartbeat function allows the connector to check the connection state of the server at regular intervals.
	/// </summary>
	public ActionResult Heartbeat(IBasicContext context)
	{
		// No remote check is made; the connector reports healthy on every call.
		return ActionResult.Success;
	}

	/// <summary>
	/// Called when the connector is loaded.
	/// </summary>
	public ActionResult Load(IBasicContext context, IServiceCollection serviceCollection)
	{
		serviceCollection.AddSharedUI();
		return ActionResult.Success;
	}

	/// <summary>
	/// Called when the connector is unloaded.
	/// </summary>
	public ActionResult Unload(IBasicContext context)
	{
		return ActionResult.Success;
	}

	/// <summary>
	/// Lets the host run the OAuth2 flow itself using exactly the options CreateClient would use.
	/// </summary>
	public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connectionSettings)
	{
		return GetAuthenticationOptionsCore(LoadConnectionSettings(connectionSettings));
	}

	private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(ConnectionSettings settings)
	{
		// Both endpoints are resolved relative to the region's base address under standard URI
		// rules, so a trailing slash on that address matters; the client secret is sent in the
		// token request body.
		var options = new OAuth2AuthenticationOptions
		{
			GrantType = settings.GrantType,
			AuthorizationEndpointUri = new Uri(settings.ServiceUrl, Constants.AUTHORISATION_ENDPOINT_SUFFIX),
			TokenEndpointUri = new Uri(settings.ServiceUrl, Constants.TOKEN_ENDPOINT_SUFFIX),
			ClientAuthenticationMethod = ClientAuthenticationMethods.RequestBody,
			ClientId = settings.ClientId,
			ClientSecret = settings.ClientSecret,
			DesktopRedirectUri = settings.DesktopRedirectUri,
			Scope = Constants.SCOPE
		};

		// The repository id reaches the authorization endpoint as the whr parameter only when one
		// is set.
		if (!string.IsNullOrEmpty(settings.RepositoryId))
		{
			options.AuthorizationEndpointAdditionalParameters = new Dictionary<string, string>
			{
				{ "whr", settings.RepositoryId }
			};
		}
		
		// Client credentials also need the repository id attached to token requests through this
		// appender factory.
		if (settings.GrantType == OAuth2GrantTypes.ClientCredentials)
		{
			options.TokenEndpointAuthorisationAppenderFactory = new ClientCredentialsTokenEndpointAuthorisationAppenderFactory(settings.RepositoryId);
		}

		// Set only for inbuilt registrations, and applied after all other options are filled in,
		// redirecting the flow to the proxy service.
		if (settings.UseOAuthProxyService)
		{
			options.MapToProxyService();
		}

		return options;
	}

	public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
	{
		try
		{
			// Uses a page size of 200; a failure to build the client is reported with its message
			// instead of being thrown.
			var (success, message, client) = CreateClient(context, connection_settings, 200);
			if (!success)
			{
				return (false, message);
			}

			// Fetching the user's primary cabinet serves as the probe, exercising both
			// authentication and an API round trip.
			var result = await client.UserGetPrimaryCabinetAsync(cancellation_token).ConfigureAwait(false);
			if (result.Cancelled)
			{
				// A cancelled result becomes an exception so cancellation reaches the caller like
				// a token cancellation instead of showing as a failed test.
				throw new OperationCanceledException(result.ErrorMessage);
			}

			return (result.Success, result.ErrorMessage);
		}
		catch (OperationCanceledException)
		{
			throw;
		}
		catch (Exception e)
		{
			// Every other exception becomes a failed test carrying only its message.
			return (false, e.Message);
		}
	}
}
