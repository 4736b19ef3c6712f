/*
 * Acts as the connector's entry point: it registers the download, browse and upload actions,
 * declares the connection settings, and builds service clients. Each action is created with a
 * reference to this connector and calls CreateClient for every request. CreateClient reads the
 * settings, builds an OAuth2 password-grant handler tied to the configured user, and returns a new
 * client, and nothing is cached between calls. CheckUserAuth follows the same path and then makes
 * a single Hello request to test the connection.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Authentication;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk;
using OAuth2GrantTypes = PriraTor.Integrations.Authentication.OAuth2.OAuth2GrantTypes;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.Abstractions;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using ActionResult = PriraTor.Connectors.Sdk.Service.ActionResult;
using ClientResult = PriraTor.Connectors.FentaRen.AltusEcm.Library.ClientResult;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Service;

internal class Connector : IConnector
{
	public string Id { get; } = "FentaRen.AltusEcm";
	public string DisplayName { get; } = "IT Vision AltusEcm";
	public string Description { get; } = "IT Vision AltusEcm Connector";

	/// <summary>
	/// Keys shared by SettingDefinitions and LoadSettings, so renaming one side breaks the lookup.
	/// </summary>
	private const string SERVICE_URL    = "ServiceUrl";
	private const string CLIENT_ID      = "ClientId";
	private const string CLIENT_SECRET  = "ClientSecret";
	private const string USER_NAME      = "Username";

	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		// Each factory passes this instance so the action can call CreateClient with the current
		// connection settings.
		actions.RegisterType<IDownload, Actions.DocumentDownload>(() => new Actions.DocumentDownload(this),
			new ActionDescription("Document", "Download a Document", "Download a document."));

		actions.RegisterType<IBrowse, Actions.DocumentAndFolderBrowse>(() => new Actions.DocumentAndFolderBrowse(this),
			new ActionDescription("DocumentAndFolder", "Browse for Documents and Folders", "Browse for documents and folders."));

		actions.RegisterType<IUpload, Actions.DocumentUpload>(() => new Actions.DocumentUpload(this),
			new ActionDescription("UploadDocument",  "Upload Document", "Upload a new document or revision."));
	}

	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		setting_definitions.AddTextSetting    (SERVICE_URL,    "Service URL",  "Service URL for AltusECM. The port is typically 9997.");
		setting_definitions.AddTextSetting    (CLIENT_ID,      "Client ID",    "Client ID that was provided by IT Vision", default_value: "PriraTor");
		setting_definitions.AddPasswordSetting(CLIENT_SECRET,  "Client Secret","Client Secret that was provided by IT Vision");
		// The key itself is used as the display label.
		setting_definitions.AddTextSetting    (USER_NAME,      USER_NAME,      "Name of the user that PriraTor will impersonate when connecting to AltusECM");
		return true;
	}

	private static ConnectionSettings LoadSettings(ISettings action_settings)
	{
		string? service_url = null;

		// An empty or missing value leaves service_url null, so the Uri constructor below throws,
		// and CreateClient turns that into an Error result. Otherwise trailing slashes collapse to
		// one: both .../api and .../api// become .../api/, and the token endpoint then resolves to
		// .../api/oauth/token and not /oauth/token.
		if (!String.IsNullOrEmpty(action_settings[SERVICE_URL].Value))
		{
			// Add a slash to the end of the base url path, otherwise anything past the last / is ignored by Uri.
			service_url = action_settings[SERVICE_URL].Value!.TrimEnd('/') + '/';
		}

		return new ConnectionSettings
		{
			ServiceUrl   = new Uri(service_url),
			ClientId     =         action_settings[CLIENT_ID].    Value,
			ClientSecret =         action_settings[CLIENT_SECRET].Value,
			Username     =         action_settings[USER_NAME].    Value,
		};
	}

	/// <summary>
	/// The token endpoint is oauth/token relative to the service URL, and the client ID and secret
	/// are sent in the form body. The handler from the registered factory is then wrapped together
	/// with Username.
	/// </summary>
	private OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings settings)
	{
		var options = new OAuth2AuthenticationOptions
		{
			GrantType                 = OAuth2GrantTypes.Password,
			TokenEndpointUri          = new Uri(settings.ServiceUrl!, "oauth/token"),
			ClientAuthenticationMethod= ClientAuthenticationMethods.FormPost,
			ClientId                  = settings.ClientId!,
			ClientSecret              = settings.ClientSecret!,
		};

		var factory                       = context.GetService<IOAuth2AuthenticationHandlerFactory>();
		var oauth2_authentication_handler = factory.Create(options);

		return new OAuthAuthenticationHandler(oauth2_authentication_handler, settings.Username);
	}

	internal ActionResult CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation? client_authorisation, out IAltusEcmClient? client)
	{
		// The client is set to null first so the out value is defined on every failure path, and
		// callers must check for Success before using it. Any exception while loading settings or
		// building the handler or client is logged and returned as Error with its message.
		client = null;

		try
		{
			var settings = LoadSettings(connection_settings);

			var authentication_handler = CreateOAuthAuthenticationHandler(context, settings);

			client = new AltusEcmClient(settings.ServiceUrl!, context.Logger, authentication_handler);

			return new ActionResult(StatusCodes.Success);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, "{Exception}", ex.ToString());
			context.Logger.LogWarning("CreateClient Ex: " + ex.Message);
			return new ActionResult(StatusCodes.Error, ex.Message);
		}
	}

	public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
	{
		try
		{
			var connect_result = CreateClient(context, connection_settings, client_authorisation, out var client);
			if (connect_result.Status != StatusCodes.Success)
			{
				return connect_result;
			}

			// Blocks on the async Hello call, and ToActionResult maps its result. An unknown
			// status or any thrown exception ends in the catch below as Error.
			var result = client!.HelloAsync().GetAwaiter().GetResult();
			return result.ToActionResult();
		}
		catch (Exception e)
		{
			return new ActionResult(StatusCodes.Error, e.Message);
		}
	}

	public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
	{
		// Always returns false without filling authorisation_parameters.
		return false;
	}

	public bool Heartbeat(IBasicContext context)
	{
		return true;
	}

	public bool Load(IBasicContext context, IServiceCollection service_collection)
	{
		// Load and Unload register nothing and report success.
		return true;
	}

	public bool Unload(IBasicContext context)
	{
		return true;
	}
}
