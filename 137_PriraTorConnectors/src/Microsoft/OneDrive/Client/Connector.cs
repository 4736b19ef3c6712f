/*
 * Implements the OneDrive connector: it registers the job, browse, routing and upload actions,
 * declares the connection settings, and switches their visibility by registration type. Saved
 * settings flow through LoadConnectionSettings into a ConnectionSettings record.
 * GetOAuthClientFromSettings then picks the inbuilt or custom client credentials and scopes, and
 * GetAuthenticationOptionsCore adds tenant-aware endpoints to build the OAuth2 options.
 * CreateClient wraps the resulting handler in a OneDriveClient and connects it. TestConnection
 * reuses CreateClient and then makes one Graph read, chosen by permission type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Microsoft.OneDrive.Authentication;
using PriraTor.Connectors.Microsoft.OneDrive.Library;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Shared.OAuthProxy;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.OneDrive.Client;

public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
{
	/// <summary>
	/// Setting ids are used by SettingDefinitions, LoadConnectionSettings and the visibility and
	/// browse handlers, so each id must stay identical in every place it is used.
	/// </summary>
	private const string OAUTH_REGISTRATION = "OAuthRegistration";
	private const string TENANT_ID = "TenantId";
	private const string CLIENT_ID = "ClientId";
	private const string CLIENT_SECRET = "ClientSecret";
	private const string DESKTOP_REDIRECT_URI = "RedirectUri";
	private const string AUTHORISATION_TYPE = "AuthorisationType";
	private const string ADMIN_CONSENT = "AdminConsent";
	private const string INBUILT = "Inbuilt";
	private const string CUSTOM = "Custom";

	/// <summary>
	/// Allowed values for the OAuth Registration list; GetOAuthClientFromSettings and
	/// UpdateAuthSettingsVisibility both switch on exactly these two strings.
	/// </summary>
	private static readonly string[] OAUTH_REGISTRATIONS = [INBUILT, CUSTOM];

	public string Id { get; } = "Microsoft.OneDrive";
	public string DisplayName { get; } = "Microsoft OneDrive";
	public string Description { get; } = "Microsoft OneDrive Connector";
	/// <summary>
	/// Built from the assembly's major and minor version numbers, so the documentation link follows
	/// the installed release.
	/// </summary>
	public string DocumentationPath { get; } = $"https://docs.vendor.example/scan-desktop-server/{Version.Major}.{Version.Minor}/microsoft-onedrive";
	private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;


	/// <summary>
	/// Each registration pairs an action interface with a factory lambda that builds a fresh action
	/// bound to this connector, plus an id, a display name and a description. The browse actions
	/// all share IAsyncKfiBrowse and are told apart by their ids.
	/// </summary>
	public void RegisterActions(IBasicContext context, IConnectorActions actions)
	{
		// Job Actions
		actions.RegisterType<IJobImportDocument, Actions.JobImportDocument>(() => new(this), new("ImportDocument", "Import Document", "Import a Document for processing."));
		actions.RegisterType<IJobImportDocuments, Actions.JobImportDocuments>(() => new(this), new("ImportDocuments", "Import Documents", "Import Documents for processing."));
		actions.RegisterType<IJobOutputDocument, Actions.JobOutputDocument>(() => new(this), new("OutputDocument", "Output Document", "Output a Document without Upload mapping."));

		actions.RegisterType<IAsyncKfiBrowse, Actions.BrowseUploadMode>(() => new(), new("BrowseUploadModes", "Browse for Upload Modes", "Browse for Upload Modes."));
		// BrowseFileSystem is registered twice with different handlers, folders here and documents
		// below, so one browse implementation serves both object types under separate ids.
		actions.RegisterType<IAsyncKfiBrowse, Actions.BrowseFileSystem>(() => new(this, new Actions.BrowseFolderHandler()), new("BrowseFolders", "Browse or search Folders", "Browse or search for a Folder."));
		actions.RegisterType<IAsyncKfiBrowse, Actions.BrowseFileSystem>(() => new(this, new Actions.BrowseDocumentHandler()), new("BrowseDocuments", "Browse or search Documents", "Browse or search for a Document."));
		actions.RegisterType<IAsyncKfiBrowse, Actions.SearchUsers>(() => new(this), new("SearchUsers", "Search Users", "Search for an User."));

		// Routing Actions
		actions.RegisterType<IRoutingImportDocuments, Actions.RoutingImportDocuments>(() => new(this), new("RouteImportDocuments", "Route Import Documents", "Import Documents using Routing."));
		actions.RegisterType<IRoutingOutputDocument, Actions.RoutingOutputDocument>(() => new(this), new("RouteOutputDocument", "Route Output Document", "Output Document using Routing."));

		// Async Actions
		actions.RegisterType<IAsyncUploadDocument, Actions.DocumentUpload>(() => new(this), new("UploadDocument", "Upload Document", "Upload a New Document or Revised Document."));
	}

	/// <summary>
	/// Declares seven connection settings; the defaults are the Inbuilt registration, Authorization
	/// Code grant and a localhost redirect. The method always returns true.
	/// </summary>
	public bool SettingDefinitions(IContext context, ISettings setting_definitions)
	{
		setting_definitions.AddListSetting(OAUTH_REGISTRATION, "OAuth Registration", "OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.", ConnectorEditModes.Edit, INBUILT, OAUTH_REGISTRATIONS);
		setting_definitions.AddTextSetting(TENANT_ID, "Tenant ID", "Tenant ID of the OAuth application registered for OneDrive. This is only required for Single Tenant Azure AD registration", default, "");
		setting_definitions.AddTextSetting(CLIENT_ID, "Client ID", "Client ID of the OAuth application registered for OneDrive", default, "");
		setting_definitions.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Client Secret of the OAuth application registered for OneDrive", "");
		setting_definitions.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI (localhost only)", default, "http://localhost:5000/");
		setting_definitions.AddListSetting(AUTHORISATION_TYPE, "Authorisation Type", "The OAuth authorisation type to use. Use Authorization Code for background tasks (such as Routing) where UI interaction is not possible", ConnectorEditModes.Edit, "Authorization Code", GrantTypeNames.All);
		setting_definitions.AddBrowseSetting(ADMIN_CONSENT, "Admin Consent", "Request admin consent for application.", ConnectorBrowseButtons.Browse, ConnectorEditModes.Edit, "");

		// These subscriptions drive the editor's dynamic behaviour: the Admin Consent browse
		// button, initial field visibility when editing starts, and visibility updates when the
		// registration type changes.
		setting_definitions.SettingBrowsing += OnBrowseSetting;
		setting_definitions.InitialisedForEdit += OnInitialiseSettings;
		setting_definitions.SettingChanging += OnSettingChanging;

		return true;
	}

	ActionResult IConnector.Heartbeat(IBasicContext context)
	{
		return ActionResult.Success;
	}

	ActionResult IConnector.Load(IBasicContext context, IServiceCollection service_collection)
	{
		// Shared UI services are the only thing this connector adds to the host's service
		// collection on load.
		service_collection.AddSharedUI();

		return ActionResult.Success;
	}

	ActionResult IConnector.Unload(IBasicContext context)
	{
		return ActionResult.Success;
	}

	/// <summary>
	/// Client-credential grants get the application scopes; every other grant type gets the
	/// delegated SCOPES list.
	/// </summary>
	private static string[] DetermineRequiredOAuthScopes(ConnectionSettings settings)
	{
		if (settings.GrantType == OAuth2GrantTypes.ClientCredential)
			return Common.Constants.ApplicationScopes;

		return Common.Constants.SCOPES;
	}

	/// <summary>
	/// Inbuilt uses fixed client credentials and a fixed localhost redirect, ignoring the Client
	/// ID, Secret and Redirect settings, while Custom takes all three from settings. Both work out
	/// scopes the same way. Any other registration value, such as a misspelt one, throws
	/// NotSupportedException.
	/// </summary>
	private static OAuthClient GetOAuthClientFromSettings(ConnectionSettings settings)
	{
		return settings.OAuthRegistration switch
		{
			INBUILT => new OAuthClient
			{
				// Microsoft OneDrive Connector
				ClientId = "<CLIENT_ID>",
				ClientSecret = "<CLIENT_SECRET>",
				DesktopRedirectUri = "http://localhost:5000/",
				Scope = DetermineRequiredOAuthScopes(settings)
			},

			CUSTOM => new OAuthClient
			{
				ClientId = settings.ClientId,
				ClientSecret = settings.ClientSecret,
				DesktopRedirectUri = settings.RedirectUri,
				Scope = DetermineRequiredOAuthScopes(settings)
			},

			_ => throw new NotSupportedException($"OAuth Registration Type '{settings.OAuthRegistration}' is not supported")
		};
	}

	/// <summary>
	/// Client credentials mean app-only access and map to Application; every other grant maps to
	/// Delegated, and TestConnection branches on this result.
	/// </summary>
	private static PermissionTypes PermissionTypeFromSettings(ConnectionSettings settings)
	{
		return settings.GrantType == OAuth2GrantTypes.ClientCredential ? PermissionTypes.Application : PermissionTypes.Delegated;
	}

	/// <summary>
	/// Builds the same options that GetAuthenticationOptions exposes and passes them to the handler
	/// factory resolved from the context.
	/// </summary>
	private static IOAuth2AuthenticationHandler CreateAuthenticationHandler(IContext context, ConnectionSettings settings)
	{
		var authentication_options = GetAuthenticationOptionsCore(settings);

		return context.GetService<IOAuth2AuthenticationHandlerFactory>().Create(authentication_options);
	}

	/// <summary>
	/// Bool-style wrapper around the tuple overload: it returns the client through the out
	/// parameter (null on failure) and reports the error to the user only when connecting fails.
	/// </summary>
	internal bool CreateClient(IContext context, ISettings connection_settings, out OneDriveClient? rest_client)
	{
		var (success, error, client) = CreateClient(context, connection_settings);
		rest_client = client;
		if (!success)
		{
			context.LogUserErrorMessage(error);
		}
		return success;
	}

	/// <summary>
	/// Loads settings, derives the permission type and the auth handler, then connects by blocking
	/// on ConnectAsync. On success it returns the connected client. On failure it returns false
	/// with the client's error message. Any exception from loading settings, building the handler
	/// or connecting is logged and returned as its full ToString text.
	/// </summary>
	internal (bool Success, string Error, OneDriveClient? Client) CreateClient(IContext context, ISettings connection_settings)
	{
		try
		{
			var settings = LoadConnectionSettings(connection_settings);

			var permission_type = PermissionTypeFromSettings(settings);

			var authentication_handler = CreateAuthenticationHandler(context, settings);

			var client = new OneDriveClient(context.Logger, authentication_handler, permission_type);
			var result = client.ConnectAsync().GetAwaiter().GetResult();
			if (result.Success)
			{
				context.Logger.LogInformation("Connection successful");
				return (true, string.Empty, client);
			}

			if (result.Cancelled)
				throw new OperationCanceledException(result.ErrorMessage);

			return (false, result.ErrorMessage, null);
		}
		catch (Exception e)
		{
			context.Logger.LogWarning(e, $"{e}");

			return (false, e.ToString(), null);
		}
	}

	/// <summary>
	/// Reads each setting as a raw string. An empty Tenant ID becomes null, so the endpoint builder
	/// and tenant parameters fall back to the 'common' tenant. The authorisation type text is
	/// parsed into a grant type by GrantTypeNames.
	/// </summary>
	private static ConnectionSettings LoadConnectionSettings(ISettings action_settings)
	{
		return new ConnectionSettings
		{
			OAuthRegistration = action_settings[OAUTH_REGISTRATION].Value,
			TenantId = string.IsNullOrEmpty(action_settings[TENANT_ID].Value) ? null : action_settings[TENANT_ID].Value,
			ClientId = action_settings[CLIENT_ID].Value,
			ClientSecret = action_settings[CLIENT_SECRET].Value,
			RedirectUri = action_settings[DESKTOP_REDIRECT_URI].Value,
			GrantType = GrantTypeNames.Parse(action_settings[AUTHORISATION_TYPE].Value)
		};
	}

	/// <summary>
	/// Only a change to the registration list affects visibility, and it uses the incoming NewValue
	/// rather than the stored setting.
	/// </summary>
	private void OnSettingChanging(object? sender, SettingChangingEventArgs e)
	{
		if (e.CurrentSetting.Id == OAUTH_REGISTRATION)
		{
			UpdateAuthSettingsVisibility(e.NewValue, e.ActionSettings);
		}
	}

	/// <summary>
	/// Applies the same visibility rules from the stored registration value when editing starts, so
	/// an existing Custom connection shows its credential fields.
	/// </summary>
	private void OnInitialiseSettings(object? sender, SettingsInitialisedEventArgs e)
	{
		UpdateAuthSettingsVisibility(e.ActionSettings[OAUTH_REGISTRATION].Value, e.ActionSettings);
	}

	/// <summary>
	/// Inbuilt hides Client ID, Client Secret and Redirect URL, while Custom shows them. Any other
	/// value leaves visibility unchanged. Tenant ID, Authorisation Type and Admin Consent are never
	/// touched.
	/// </summary>
	private static void UpdateAuthSettingsVisibility(string authentication_type, ISettings connection_settings)
	{
		switch (authentication_type)
		{
			case INBUILT:
				connection_settings[CLIENT_ID].Visible = false;
				connection_settings[CLIENT_SECRET].Visible = false;
				connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
				break;

			case CUSTOM:
				connection_settings[CLIENT_ID].Visible = true;
				connection_settings[CLIENT_SECRET].Visible = true;
				connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
				break;
		}
	}

	/// <summary>
	/// Handles only the Admin Consent browse button. It builds the client from the settings
	/// currently in the editor, opens the admin consent URL in the default browser, and stores that
	/// URL as the setting's value. Failures, including an unsupported registration or a failed
	/// browser launch, are logged and shown to the user instead of propagating.
	/// </summary>
	private void OnBrowseSetting(object? sender, SettingBrowsingEventArgs e)
	{
		try
		{
			if (e.CurrentSetting.Id == ADMIN_CONSENT)
			{
				var settings = LoadConnectionSettings(e.ActionSettings);
				var client = GetOAuthClientFromSettings(settings);
				var endpoint_builder = new AzureAdEndpointBuilder(settings.TenantId);

				// only required for work permissions
				var consent_url = endpoint_builder.GetAdminConsentUrl(client);
				e.Context.Logger.LogInformation($"Opening admin consent url '{consent_url}' in default web browser");
				// UseShellExecute makes the system open the URL with its default handler rather
				// than treating it as an executable path.
				Process.Start(new ProcessStartInfo(consent_url.ToString()) { UseShellExecute = true });

				// update the url setting so the user has it stored for reference
				e.NewValue = consent_url.ToString();
			}
		}
		catch (Exception ex)
		{
			e.Context.Logger.LogWarning(ex, ex.ToString());
			e.Context.LogUserErrorMessage($"OnBrowseSetting Ex: {ex.Message}");
		}
	}

	/// <summary>
	/// Entry point for the authentication feature; it builds the same options that
	/// CreateAuthenticationHandler uses, starting from the raw settings.
	/// </summary>
	public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
	{
		return GetAuthenticationOptionsCore(LoadConnectionSettings(connection_settings));
	}

	/// <summary>
	/// Combines the tenant-specific endpoints with the chosen client. The client authentication
	/// method is always client secret. A null tenant id sends tenant=common in both parameter sets.
	/// For example, a Tenant ID left empty becomes null in LoadConnectionSettings, so both the
	/// authorization and token requests carry 'common'.
	/// </summary>
	private static OAuth2AuthenticationOptions GetAuthenticationOptionsCore(ConnectionSettings settings)
	{
		var endpoint_builder = new AzureAdEndpointBuilder(settings.TenantId);
		var client = GetOAuthClientFromSettings(settings);

		var options = new OAuth2AuthenticationOptions
		{
			GrantType = settings.GrantType,

			AuthorizationEndpointUri = endpoint_builder.GetAuthorisationEndpoint(),
			AuthorizationEndpointAdditionalParameters = new Dictionary<string, string>
			{
				// to Sign In to a Specific Tenant
				// use a specific tenant guid or use 'consumers'/'organizations'
				// https://learn.microsoft.com/en-gb/azure/active-directory/develop/v2-protocols-oidc#sign-in-to-a-specific-tenant
				{ "tenant", settings.TenantId ?? "common" },
				{ "prompt", "select_account" }, //Forces the user to pick an account each time they sign in
			},

			TokenEndpointUri = endpoint_builder.GetTokenEndpoint(),
			TokenEndpointAdditionalParameters = new Dictionary<string, string>
			{
				// to Sign In to a Specific Tenant
				// use a specific tenant guid or use 'consumers'/'organizations'
				// https://learn.microsoft.com/en-gb/azure/active-directory/develop/v2-protocols-oidc#sign-in-to-a-specific-tenant
				{ "tenant", settings.TenantId ?? "common" },
			},

			ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecret,

			ClientId = client.ClientId,
			ClientSecret = client.ClientSecret,
			DesktopRedirectUri = client.DesktopRedirectUri,
			Scope = client.Scope
		};

		// Only the inbuilt registration is remapped to the OAuth proxy service; custom
		// registrations return the options exactly as built above.
		if (settings.OAuthRegistration == INBUILT)
			options.MapToProxyService();

		return options;
	}

	/// <summary>
	/// Builds a connected client, then checks access with a single read. Delegated permissions
	/// fetch the root item through GetFileAsync with null arguments, while application permissions
	/// list sites instead. Cancellation propagates, and every other exception becomes a false
	/// result carrying its message.
	/// </summary>
	public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
	{
		try
		{
			var (success, error, client) = CreateClient(context, connection_settings);

			if (!success)
				return (false, error);

			// CreateClient returns a non-null client whenever success is true, so the
			// null-forgiving access holds past the early return above.
			if (client!.PermissionsType == PermissionTypes.Delegated)
			{
				context.Logger.LogInformation("Attempting to get root folder");
				var file_result = await client.GetFileAsync(null, null, null, cancellation_token).ConfigureAwait(false);
				if (file_result.Cancelled)
					throw new OperationCanceledException(file_result.ErrorMessage);

				return (file_result.Success, file_result.ErrorMessage);
			}
			else
			{
				context.Logger.LogInformation("Attempting to get root folder");
				var result = await client.GetSitesAsync(cancellation_token).ConfigureAwait(false);
				if (result.Cancelled)
					throw new OperationCanceledException(result.ErrorMessage);

				return (result.Success, result.ErrorMessage);
			}
		}
		catch (OperationCanceledException)
		{
			// Rethrowing here lets cancellation reach the caller instead of being reported as a
			// failed test. This catch must stay before the general one, which would otherwise
			// swallow the cancellation.
			throw;
		}
		catch (Exception ex)
		{
			return (false, ex.Message);
		}
	}
}
