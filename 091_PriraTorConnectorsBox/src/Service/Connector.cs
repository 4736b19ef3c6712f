/*
 * Connects the Box service to the connector SDK. It registers seven actions, each built with a
 * reference back to this object, defines the OAuth connection settings and turns them into OAuth2
 * sign-in parameters. After sign-in, actions call CreateClient, which wraps the granted
 * authorisation in an OAuthSession, builds a BoxClient and connects it before any request is made.
 * CheckUserAuth reuses that path and proves access by fetching the root folder.
 */
using PriraTor.Connectors.Box.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Http.Headers;

namespace PriraTor.Connectors.Box.Service;

[Description("Box Connector")]
internal class Connector : IConnector
{
	/// <summary>
	/// Choices offered in the OAuth Registration list. InteractiveAuthorisationParameters treats
	/// only an exact, case-sensitive match with Inbuilt as the built-in registration.
	/// </summary>
	private static readonly string[] OAUTH_REGISTRATIONS = new[]
	{
		INBUILT, CUSTOM
	};

	private const string OAUTH_REGISTRATION = "OAuthRegistration";
	private const string CLIENT_ID = "ClientId";
	private const string CLIENT_SECRET = "ClientSecret";
	private const string REDIRECT_URI = "RedirectUri";

	private const string INBUILT = "Inbuilt";
	private const string CUSTOM = "Custom";

	public string Id { get; } = "Box";

	public string DisplayName { get; } = "Box";

	public string Description { get; } = "Box Connector";


	/// <summary>
	/// Each factory captures this connector so the action can later call CreateClient. Four ILookup
	/// implementations are registered side by side and are told apart by their ActionDescription
	/// names.
	/// </summary>
	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		// document download
		actions.RegisterType<Sdk.Service.Actions.IDownload, PriraTor.Connectors.Box.Service.Actions.DocumentDownload>(
			() => new PriraTor.Connectors.Box.Service.Actions.DocumentDownload(this),
			new ActionDescription("Document", "Download a Document", "Download a document."
			));

		// document and folder browse
		actions.RegisterType<Sdk.Service.Actions.IBrowse, PriraTor.Connectors.Box.Service.Actions.DocumentAndFolderBrowse>(
			() => new PriraTor.Connectors.Box.Service.Actions.DocumentAndFolderBrowse(this),
			new ActionDescription("DocumentAndFolder", "Browse for Documents and Folders", "Browse for documents and folders."
			));

		// metadata attribute lookup
		actions.RegisterType<Sdk.Service.Actions.ILookup, PriraTor.Connectors.Box.Service.Actions.LookupMetadataAttribute>(
			() => new PriraTor.Connectors.Box.Service.Actions.LookupMetadataAttribute(this),
			new ActionDescription("MetadataAttribute", "Lookup Metadata attributes", "Lookup Metadata attributes."
			));

		// metadata multiselect lookup
		actions.RegisterType<Sdk.Service.Actions.ILookup, PriraTor.Connectors.Box.Service.Actions.LookupMetadataMultiSelect>(
			() => new PriraTor.Connectors.Box.Service.Actions.LookupMetadataMultiSelect(this),
			new ActionDescription("MetadataMultiSelect", "Lookup Multi selects", "Lookup a Multi select."
			));

		// metadata singleselect lookup
		actions.RegisterType<Sdk.Service.Actions.ILookup, PriraTor.Connectors.Box.Service.Actions.LookupMetadataSingleSelect>(
			() => new PriraTor.Connectors.Box.Service.Actions.LookupMetadataSingleSelect(this),
			new ActionDescription("MetadataSingleSelect", "Lookup Single selects", "Lookup a Single select."
			));

		// metadata type lookup
		actions.RegisterType<Sdk.Service.Actions.ILookup, PriraTor.Connectors.Box.Service.Actions.LookupMetadataType>(
			() => new PriraTor.Connectors.Box.Service.Actions.LookupMetadataType(this),
			new ActionDescription("MetadataType", "Lookup Metadata types", "Lookup Metadata types."
			));

		// document upload
		actions.RegisterType<Sdk.Service.Actions.IUpload, PriraTor.Connectors.Box.Service.Actions.DocumentUpload>(
			() => new PriraTor.Connectors.Box.Service.Actions.DocumentUpload(this),
			new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."
			));
	}

	/// <summary>
	/// Client ID and Client Secret are only read when OAuth Registration is not Inbuilt, while
	/// Redirect URI is used in both cases.
	/// </summary>
	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		// OAuth Registration
		setting_definitions.AddListSetting(OAUTH_REGISTRATION, "OAuth Registration", "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.", INBUILT, OAUTH_REGISTRATIONS);

		// Client Id
		setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for Box",
			TextBoxValidations.None, "");

		// Client Secret
		setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for Box", "");

		// Redirect Uri
		setting_definitions.AddTextSetting(REDIRECT_URI, "Redirect URI", $"Redirect URI; default for BRILELIN testing, change to {BoxConstants.NORVETRA_REDIRECT_URL} for localhost NORVETRA",
			TextBoxValidations.None, BoxConstants.BRILELIN_REDIRECT_URL);

		return true;
	}

	/// <summary>
	/// Reads raw setting values by the same keys that SettingDefinitions registered.
	/// </summary>
	private static ConnectionSettings LoadSettings(ISettings action_settings)
	{
		return new ConnectionSettings
		{
			OAuthRegistration = action_settings[OAUTH_REGISTRATION].Value,
			ClientId = action_settings[CLIENT_ID].Value,
			ClientSecret = action_settings[CLIENT_SECRET].Value,
			RedirectUri = action_settings[REDIRECT_URI].Value,
		};
	}

	/// <summary>
	/// client is cleared first so the out parameter is assigned on every path. It keeps the
	/// constructed BoxClient if connecting then fails or throws, so callers must test the returned
	/// status rather than test client for null. ConnectAsync is waited on synchronously, blocking
	/// the calling thread until the attempt ends.
	/// </summary>
	internal ActionResult CreateClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation,
		out IBoxClient client)
	{
		client = null;
		try
		{
			// OAuth interactive sign-in is required to get an access token.
			if (client_authorisation.Type == InteractiveAuthorisationTypes.None)
			{
				context.Logger.LogWarning("OAuth sign-in is required to perform this operation.");
				return new ActionResult(StatusCodes.AuthRequired, "OAuth sign-in is required to perform this operation.");
			}

			var session = new OAuthSession(client_authorisation);
			client = new BoxClient(context.Logger, session);
			var result = client.ConnectAsync()
				.GetAwaiter()
				.GetResult();
			if (result.Success)
			{
				context.Logger.LogInformation("Connection successful");
				// The null message is cast to string? so that a string-message ActionResult
				// constructor is chosen.
				return new ActionResult(StatusCodes.Success, (string?)null);
			}
			else
			{
				context.Logger.LogWarning($"Unable to connect to Box. Status: {result.ErrorMessage}");
				return result.ToActionResult();
			}
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			context.Logger.LogWarning($"CreateClient Ex: {ex.Message}");
			return new ActionResult(StatusCodes.Error, ex.Message);
		}

	}

	/// <summary>
	/// Signs in and reads the root folder as a live check. The folder fetch's own status becomes
	/// the result, and exceptions here are returned as Error without being logged.
	/// </summary>
	public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
	{
		try
		{
			// Connect Client
			var create_result = CreateClient(context, connection_settings, client_authorisation, out IBoxClient client);
			if (create_result.Status != StatusCodes.Success)
			{
				return create_result;
			}
			
			// Attempt to get root folder
			context.Logger.LogInformation($"Attempting to get root folder");

			var folder_result = client.GetFolderAsync(BoxConstants.ROOT_ID).GetAwaiter().GetResult();
			return folder_result.ToActionResult();

		}
		catch (Exception ex)
		{
			return new ActionResult(StatusCodes.Error, ex.Message);
		}
	}

	/// <summary>
	/// Always requests an authorisation-code OAuth2 flow against the Box endpoints. With Custom,
	/// the Client ID and Client Secret typed into settings are sent. With Inbuilt, they are
	/// replaced by the built-in values and the typed ones are ignored. The Redirect URI comes from
	/// settings in both cases.
	/// </summary>
	public bool InteractiveAuthorisationParameters(
		IContext context, ISettings connection_settings,
		InteractiveAuthorisationParameters authorisation_parameters
	)
	{
		var settings = LoadSettings(connection_settings);
		var inbuilt_registration = settings.OAuthRegistration == INBUILT;

		authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
		authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters
		{
			AuthorizationEndpointUri = new Uri(BoxConstants.AUTHORISATION_ENDPOINT),
			TokenEndpointUri = new Uri(BoxConstants.TOKEN_ENDPOINT),
			RedirectUri = settings.RedirectUri,
			ClientId = inbuilt_registration ? BoxConstants.CLIENT_ID : settings.ClientId,
			ClientSecret = inbuilt_registration ? BoxConstants.CLIENT_SECRET : settings.ClientSecret,
			GrantType = OAuth2GrantTypes.AuthorizationCode
		};

		// No scopes are defined for the Box Connector; all authorised apps can use all capabilities. 
		return true;
	}

	/// <summary>
	/// Heartbeat, Load and Unload do no work and always report success.
	/// </summary>
	public bool Heartbeat(IBasicContext context)
	{
		return true;
	}

	public bool Load(IBasicContext context, IServiceCollection service_collection)
	{
		return true;
	}

	public bool Unload(IBasicContext context)
	{
		return true;
	}
}
