/*
 * Defines the connector: its identity, its connection settings, the actions it registers, its
 * OAuth2 client-credentials options and its connection test. Connection settings are read into a
 * ConnectionSettings value, turned into token-endpoint options and an authentication handler, and
 * wrapped in a client. Actions receive the connector when they are registered, and the browse
 * actions shown get their client through CreateClient. The Username picker lists users from the
 * service, so the URL, client ID and secret must work before it can be used. TestConnection builds
 * a client the same way and calls the hello endpoint.
 */
using PriraTor.Connectors.FentaRen.AltusEcm.Authentication;
using PriraTor.Connectors.FentaRen.AltusEcm.Client.Actions;
using PriraTor.Connectors.FentaRen.AltusEcm.Library;
using PriraTor.Connectors.FentaRen.AltusEcm.Library.Models.Read;
using PriraTor.Connectors.FentaRen.AltusEcm.UI;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Integrations.UI.BrowseWindow;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IContext = PriraTor.Connectors.Sdk.Client.IContext;

namespace PriraTor.Connectors.FentaRen.AltusEcm.Client;

public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
{
	private const string SERVICE_URL = "ServiceUrl";
	private const string CLIENT_ID = "ClientId";
	private const string CLIENT_SECRET = "ClientSecret";
	private const string USER_NAME = "Username";
	public string DocumentationPath { get; }

	/// <summary>
	/// Each factory builds a new action instance. BrowseItems is registered twice with different
	/// handlers, so the folder and document browses share one class and differ only in their
	/// handler and action id.
	/// </summary>
	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		actions.RegisterType<IJobImportDocument, JobImportDocument>(() => new JobImportDocument(this), new ActionDescription("ImportDocument", "Import Document", "Import a Document for processing."));
		actions.RegisterType<IAsyncKfiBrowse, BrowseItems>(() => new BrowseItems(this, new BrowseFolders()), new ActionDescription("BrowseFolders", "Browse or search Folders", "Browse or search for a Folder."));
		actions.RegisterType<IAsyncKfiBrowse, BrowseItems>(() => new BrowseItems(this, new BrowseDocuments()), new ActionDescription("BrowseRecords", "Browse or search Documents", "Browse or search for a Document."));
		actions.RegisterType<IAsyncKfiBrowse, BrowseLookup<BrowseLookupSettings>>(() => new BrowseLookup<BrowseLookupSettings>(this, new BrowseLookupContentTypes()), new ActionDescription("BrowseContentTypes", "Browse Content Types", "Browse for a Content Type."));
		actions.RegisterType<IAsyncKfiBrowse, BrowseLookup<BrowseLookupSettings>>(() => new BrowseLookup<BrowseLookupSettings>(this, new BrowseLookupDocumentTypes()), new ActionDescription("BrowseDocumentTypes", "Browse Document Types", "Browse for a Document Type."));
		actions.RegisterType<IAsyncKfiBrowse, BrowseLookup<BrowseLookupSettings>>(() => new BrowseLookup<BrowseLookupSettings>(this, new BrowseLookupStatuses()), new ActionDescription("BrowseStatuses", "Browse Statuses", "Browse a Status."));
		actions.RegisterType<IAsyncKfiBrowse, BrowseLookup<BrowseLookupUsersSettings>>(() => new BrowseLookup<BrowseLookupUsersSettings>(this, new BrowseLookupUsers()), new ActionDescription("BrowseUsers", "Browse Users", "Browse a User."));
		actions.RegisterType<IAsyncUploadDocument, DocumentUpload>(() => new DocumentUpload(this), new ActionDescription("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
	}

	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		// This routes the Username browse button to OnBrowseSetting.
		setting_definitions.SettingBrowsing += OnBrowseSetting;
		setting_definitions.AddTextSetting(SERVICE_URL, "Service URL", "Service URL for AltusECM. The port is typically 9997.");
		setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID that was provided by IT Vision", ConnectorTextBoxValidations.None, "PriraTor");
		setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret that was provided by IT Vision", "");
		setting_definitions.AddBrowseSetting(USER_NAME, USER_NAME, "Name of the user that PriraTor will impersonate when connecting to AltusECM");
		return true;
	}

	private static ConnectionSettings LoadSettings(ISettings action_settings)
	{
		string serviceUrl = null;
		if (!string.IsNullOrEmpty(action_settings[SERVICE_URL].Value))
		{
			// Trailing slashes are trimmed and exactly one is added back, so a value ending in
			// /ecm// becomes /ecm/. GetAuthenticationOptionsCore depends on that slash.
			serviceUrl = action_settings[SERVICE_URL].Value.TrimEnd('/') + "/";
		}
		// An empty Service URL leaves serviceUrl null and the Uri constructor throws here; callers catch
		// that and report it as a failure.
		return new ConnectionSettings
		{
			ServiceUrl = new Uri(serviceUrl),
			ClientId = action_settings[CLIENT_ID].Value,
			ClientSecret = action_settings[CLIENT_SECRET].Value,
			Username = action_settings[USER_NAME].Value
		};
	}

	ActionResult IConnector.Heartbeat(IBasicContext context)
	{
		return ActionResult.Success;
	}

	/// <summary>
	/// Adds the shared UI services to the service collection. The other lifecycle calls do no work.
	/// </summary>
	ActionResult IConnector.Load(IBasicContext context, Microsoft.Extensions.DependencyInjection.IServiceCollection service_collection)
	{
		service_collection.AddSharedUI();
		return ActionResult.Success;
	}

	ActionResult IConnector.Unload(IBasicContext context)
	{
		return ActionResult.Success;
	}

	/// <summary>
	/// Resolves the OAuth2 handler factory from the context and creates a handler for the
	/// client-credentials options. It wraps that handler together with the configured username, and
	/// the result becomes the message handler given to the client.
	/// </summary>
	private OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings settings)
	{
		IOAuth2AuthenticationHandlerFactory service = context.GetService<IOAuth2AuthenticationHandlerFactory>();
		OAuth2AuthenticationOptions authenticationOptionsCore = GetAuthenticationOptionsCore(settings);
		return new OAuthAuthenticationHandler(service.Create(authenticationOptionsCore), settings.Username);
	}

	/// <summary>
	/// Convenience form for actions. It unpacks the tuple and shows the failure text, which is the
	/// full exception string, to the user. On failure rest_client is null.
	/// </summary>
	internal bool CreateClient(IContext context, ISettings connection_settings, out IAltusEcmClient rest_client)
	{
		(bool, string, IAltusEcmClient) tuple = CreateClient(context, connection_settings);
		var (result, message, result2) = tuple;
		rest_client = result2;
		if (!result)
		{
			context.LogUserErrorMessage(message);
		}
		return result;
	}

	/// <summary>
	/// Failures while loading settings, building the handler or constructing the client are caught,
	/// logged and returned as false with the exception text rather than thrown. An empty Service
	/// URL is one such failure.
	/// </summary>
	internal (bool, string, IAltusEcmClient) CreateClient(IContext context, ISettings connection_settings)
	{
		IAltusEcmClient altusEcmClient = null;
		try
		{
			ConnectionSettings settings = LoadSettings(connection_settings);
			OAuthAuthenticationHandler messageHandler = CreateOAuthAuthenticationHandler(context, settings);
			altusEcmClient = new AltusEcmClient(settings.ServiceUrl, context.Logger, messageHandler, 0);
			return (true, string.Empty, altusEcmClient);
		}
		catch (Exception ex)
		{
			context.Logger.LogWarning(ex, ex.ToString());
			altusEcmClient?.Dispose();
			return (false, ex.ToString(), null);
		}
	}

	/// <summary>
	/// Only the Username setting is handled. An empty search asks the service for users. Ids and
	/// full names are projected from the same list in the same order, so the index picked among the
	/// names also indexes the ids. Multiselect is off, so the first selected index is the only one.
	/// A failed search sets Cancel.
	/// </summary>
	private void OnBrowseSetting(object sender, SettingBrowsingEventArgs e)
	{
		if (e.CurrentSetting.Id == USER_NAME)
		{
			if (!CreateClient(e.Context, e.ConnectionSettings, out IAltusEcmClient client))
			{
				return;
			}
			ClientResult<List<User>> clientResult = client.SearchUsersAsync("").GetAwaiter().GetResult();
			if (!clientResult.Success)
			{
				e.Cancel = true;
				return;
			}
			List<User> users = clientResult.Value;
			List<string> userIds = users.Select((User x) => x.UserId).ToList();
			List<string> userNames = users.Select((User x) => x.FullName).ToList();
			IEnumerable<int> selectedIndices = null;
			if (e.Context.GetService<Sdk.UI.IFormTools>().ShowChooseFromListForm("Choose a User", "", userNames, null, allow_multiselect: false, out selectedIndices, null, e.Context.OwnerWindowHandle) == ActionResult.Success)
			{
				e.NewValue = userIds[selectedIndices.First()];
			}
		}
	}

	/// <summary>
	/// Reads the same settings as CreateClient, so an empty Service URL throws here as well.
	/// </summary>
	public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
	{
		return GetAuthenticationOptionsCore(LoadSettings(connection_settings));
	}

	/// <summary>
	/// The token endpoint is resolved relative to the Service URL, which is why LoadSettings forces
	/// a trailing slash. A base path of /ecm/ yields /ecm/oauth/token, while /ecm without the slash
	/// would resolve to /oauth/token. Client credentials are sent in the request body.
	/// </summary>
	private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(ConnectionSettings settings)
	{
		return new OAuth2AuthenticationOptions
		{
			GrantType = OAuth2GrantTypes.ClientCredentials,
			TokenEndpointUri = new Uri(settings.ServiceUrl, "oauth/token"),
			ClientAuthenticationMethod = ClientAuthenticationMethods.BodyParameters,
			ClientId = settings.ClientId,
			ClientSecret = settings.ClientSecret
		};
	}

	/// <summary>
	/// Failures are reported as false with a message, except cancellation. A cancelled hello result
	/// becomes an OperationCanceledException, and that exception is rethrown whether it comes from
	/// the result or from the token. It is not folded into the general catch.
	/// </summary>
	public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
	{
		try
		{
			(bool, string, IAltusEcmClient) tuple = CreateClient(context, connection_settings);
			var (success, errorMessage, altusEcmClient) = tuple;
			if (!success)
			{
				return (Success: false, ErrorMessage: errorMessage);
			}
			ClientResult<string> result = await altusEcmClient.HelloAsync(cancellation_token).ConfigureAwait(continueOnCapturedContext: false);
			if (result.Cancelled)
			{
				throw new OperationCanceledException(result.ErrorMessage);
			}
			return (Success: result.Success, ErrorMessage: result.ErrorMessage);
		}
		catch (OperationCanceledException)
		{
			throw;
		}
		catch (Exception ex2)
		{
			Exception ex3 = ex2;
			return (Success: false, ErrorMessage: ex3.Message);
		}
	}

	public string Id { get; } = "FentaRen.AltusEcm";

	public string DisplayName { get; } = "IT Vision AltusEcm";

	public string Description { get; } = "IT Vision AltusEcm Connector";
}
