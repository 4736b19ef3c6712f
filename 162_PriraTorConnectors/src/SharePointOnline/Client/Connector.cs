/*
 * Defines a SharePoint Online connector. It declares the connection settings and shows or hides
 * them as the authentication choices change. It turns the stored settings into a
 * ConnectionSettings object and builds a SharePointClient from it. While settings are edited, the
 * InitialisedForEdit and SettingChanging handlers both feed one visibility routine. Creating a
 * connection, testing one and asking for OAuth options all go through ParseConnectionSettings;
 * OAuth connections also use an options factory and a handler factory taken from the context's
 * services. A small regex helper at the end pulls the bracketed number and the leading name out of
 * field keys.
 */
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.SharePointOnline.Authentication;
using PriraTor.Connectors.SharePointOnline.Client.Actions;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.SharePointOnline.Client
{
	// must match the class name in connector.json
	internal class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
	{
		/// <summary>
		/// The ! silences the nullable warning; if the assembly had no version, building
		/// DocumentationPath would throw a NullReferenceException.
		/// </summary>
		private static Version Version { get; } = typeof(Connector).Assembly.GetName().Version!;

		// must match the id in connector.json
		public string Id { get; } = "Microsoft.SharePoint.Online";

		public string DisplayName { get; } = "SharePoint Online";

		public string Description { get; } = "SharePoint Online Connector";

		public string DocumentationPath { get; } = $"https://docs.vendor.example/desktop-server/{Version.Major}.{Version.Minor}/sharepoint-online";

		/// <summary>
		/// The same constant both defines each setting and reads it back, so changing a value here
		/// changes the id under which that setting is stored.
		/// </summary>
		private const string SITE_URL = "Site";
		private const string USERNAME = "Username";
		private const string PASSWORD = "Password";
		private const string AUTHENTICATION_METHOD = "AuthenticationMethod";
		private const string OAUTH_REGISTRATION = "OAuthRegistration";
		private const string GRANT_TYPE = "GrantType";
		private const string CLIENT_ID = "ClientId";
		private const string CLIENT_SECRET = "ClientSecret";
		private const string DESKTOP_REDIRECT_URI = "RedirectUri";
		private const string TENANT_ID = "TenantId";
		private const string CERTIFICATE_PATH = "CertificatePath";
		private const string CERTIFICATE_PASSWORD = "CertificatePassword";

		/// <summary>
		/// Choices for the OAuth registration list: Custom reveals the client fields, while Inbuilt
		/// uses the fixed values set in ParseOAuthConnectionSettings.
		/// </summary>
		private const string INBUILT = "Inbuilt";
		private const string CUSTOM = "Custom";

		/// <summary>
		/// Constants may be used before they are declared, so this list can come before the three
		/// method names below.
		/// </summary>
		private readonly string[] AUTHENTICATION_METHODS = [SHAREPOINT_ONLINE_AUTHENTICATION, SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION, OAUTH_AUTHENTICATION];
		private static readonly string[] OAUTH_REGISTRATIONS = [INBUILT, CUSTOM];

		/// <summary>
		/// These display strings are also the stored values, so the list text, the visibility
		/// switch and ParseConnectionSettings must all agree on them.
		/// </summary>
		private const string SHAREPOINT_ONLINE_AUTHENTICATION = "SharePoint Online Credentials";
		private const string SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION = "SharePoint Online Credentials (Legacy)";
		private const string OAUTH_AUTHENTICATION = "OAuth";

		// required
		public void RegisterActions(IBasicContext context, IConnectorActions actions)
		{
			// Each action gets a factory that passes this connector instance to its provider; all
			// action descriptions are left empty.
			actions.RegisterType<IJobImportDocument, JobImportDocumentProvider>(
				() => new JobImportDocumentProvider(this), new ActionDescription("", "", null));
			actions.RegisterType<IJobOutputDocument, JobOutputDocumentProvider>(
				() => new JobOutputDocumentProvider(this), new ActionDescription("", "", null));
			actions.RegisterType<IKfiBrowse, KfiBrowseProvider>(
				() => new KfiBrowseProvider(this), new ActionDescription("", "", null));
			actions.RegisterType<IUploadDocument, UploadDocumentProvider>(
				() => new UploadDocumentProvider(this), new ActionDescription("", "", null));
		}

		#region Setting Definitions

		// optional
		public bool SettingDefinitions(IContext context, ISettings connection_settings)
		{
			// Both handlers end in UpdateAuthSettingsVisibility, so the visible fields follow the
			// chosen method, registration and grant type.
			connection_settings.InitialisedForEdit += OnInitialiseSettings;
			connection_settings.SettingChanging += OnSettingChanging;

			connection_settings.AddTextSetting(
				SITE_URL, "SharePoint Site URL",
				"The URL of the SharePoint site to connect to");

			// Defaults to OAuth, so a new connection starts with the OAuth fields shown.
			connection_settings.AddListSetting(
				AUTHENTICATION_METHOD, "Authentication Method",
				"Select the authentication method required for this connection. SharePoint Online Credentials can only be used with SharePoint Online sites that have legacy authentication enabled.",
				ConnectorEditModes.AlwaysEditable, OAUTH_AUTHENTICATION, AUTHENTICATION_METHODS);

			// Only shown for OAuth; Inbuilt is the default and accepts only the authorization code
			// grant.
			connection_settings.AddListSetting(
				OAUTH_REGISTRATION, "OAuth Registration",
				"OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.",
				ConnectorEditModes.AlwaysEditable, INBUILT, OAUTH_REGISTRATIONS);

			// Defaults to the authorization code grant, the only grant Inbuilt registration
			// accepts.
			connection_settings.AddListSetting(
				GRANT_TYPE, "Grant Type",
				"The OAuth grant type to use",
				ConnectorEditModes.AlwaysEditable, GrantTypeNames.AuthorizationCode, GrantTypeNames.All);

			connection_settings.AddTextSetting(
				CLIENT_ID, "Client ID",
				"Client ID of the OAuth application registered for SharePoint");

			connection_settings.AddPasswordSetting(
				CLIENT_SECRET, "Client Secret",
				"Client Secret of the OAuth application registered for SharePoint");

			// The fourth argument is the default value; the setting is read with placeholder
			// replacement, and only for Custom registration.
			connection_settings.AddTextSetting(
				DESKTOP_REDIRECT_URI, "Desktop Redirect URL",
				"Redirect URI (localhost only)", "http://localhost:5000/");

			connection_settings.AddTextSetting(
				TENANT_ID, "Tenant ID",
				"Tenant ID of the OAuth application registered in Azure AD. This is only required for Single Tenant Azure AD registration");

			connection_settings.AddTextSetting(
				USERNAME, USERNAME,
				"Username on the server (leave blank to use local credentials)");

			connection_settings.AddPasswordSetting(
				PASSWORD, PASSWORD,
				"Password on the server (leave blank to use local credentials)");

			// Certificate path and password are read verbatim, without placeholder replacement,
			// and are shown only for Custom registration with the client credentials grant.
			connection_settings.AddBrowseSetting(
				CERTIFICATE_PATH, "Certificate Path",
				"Path of certificate to be used for Azure AD app-only authentication");
			connection_settings.AddPasswordSetting(
				CERTIFICATE_PASSWORD, "Certificate Password",
				"The certificate password (if applicable)");

			return true;
		}

		/// <summary>
		/// Recomputes visibility when one of the three settings that drive it changes; any other
		/// setting id falls through the switch and does nothing. The setting being changed
		/// contributes e.NewValue, while the other two are read from ActionSettings, so the result
		/// uses the incoming value for the field that is changing.
		/// </summary>
		private void OnSettingChanging(object? sender, SettingChangingEventArgs e)
		{
			switch (e.CurrentSetting.Id)
			{
				case AUTHENTICATION_METHOD:
				{
					var authentication_method = e.NewValue;
					var oauth_registration = e.ActionSettings[OAUTH_REGISTRATION].Value;
					var oauth_grant_type = e.ActionSettings[GRANT_TYPE].Value;

					UpdateAuthSettingsVisibility(authentication_method, oauth_registration, oauth_grant_type, e.ActionSettings);
					break;
				}
				case OAUTH_REGISTRATION:
				{
					var authentication_method = e.ActionSettings[AUTHENTICATION_METHOD].Value;
					var oauth_registration = e.NewValue;
					var oauth_grant_type = e.ActionSettings[GRANT_TYPE].Value;

					UpdateAuthSettingsVisibility(authentication_method, oauth_registration, oauth_grant_type, e.ActionSettings);
					break;
				}
				case GRANT_TYPE:
				{
					var authentication_method = e.ActionSettings[AUTHENTICATION_METHOD].Value;
					var oauth_registration = e.ActionSettings[OAUTH_REGISTRATION].Value;
					var oauth_grant_type = e.NewValue;

					UpdateAuthSettingsVisibility(authentication_method, oauth_registration, oauth_grant_type, e.ActionSettings);
					break;
				}
			}
		}

		/// <summary>
		/// Runs when settings open for editing, so the first visibility matches the stored values,
		/// including defaults such as OAuth with Inbuilt registration.
		/// </summary>
		private void OnInitialiseSettings(object? sender, SettingsInitialisedEventArgs e)
		{
			var authentication_method = e.ActionSettings[AUTHENTICATION_METHOD].Value;
			var oauth_registration = e.ActionSettings[OAUTH_REGISTRATION].Value;
			var oauth_grant_type = e.ActionSettings[GRANT_TYPE].Value;

			UpdateAuthSettingsVisibility(authentication_method, oauth_registration, oauth_grant_type, e.ActionSettings);
		}

		/// <summary>
		/// Hides every optional field first and then reveals only those the current choices need,
		/// so switching from OAuth to credentials never leaves OAuth fields visible. Site URL and
		/// Authentication Method are never touched and stay visible. Example: OAuth, Custom and
		/// client credentials show registration, tenant ID, grant type, client ID, certificate path
		/// and certificate password; OAuth with Inbuilt shows only registration, tenant ID and
		/// grant type.
		/// </summary>
		private static void UpdateAuthSettingsVisibility(
			string authentication_method,
			string oauth_registration,
			string oauth_grant_type,
			ISettings connection_settings)
		{
			connection_settings[USERNAME].Visible = false;
			connection_settings[PASSWORD].Visible = false;
			connection_settings[OAUTH_REGISTRATION].Visible = false;
			connection_settings[GRANT_TYPE].Visible = false;
			connection_settings[TENANT_ID].Visible = false;
			connection_settings[CLIENT_ID].Visible = false;
			connection_settings[CLIENT_SECRET].Visible = false;
			connection_settings[DESKTOP_REDIRECT_URI].Visible = false;
			connection_settings[CERTIFICATE_PATH].Visible = false;
			connection_settings[CERTIFICATE_PASSWORD].Visible = false;

			switch (authentication_method)
			{
				// Both credential methods share the username and password fields; an unrecognised
				// method leaves every optional field hidden.
				case SHAREPOINT_ONLINE_AUTHENTICATION:
				case SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION:
				{
					connection_settings[USERNAME].Visible = true;
					connection_settings[PASSWORD].Visible = true;
					break;
				}
				case OAUTH_AUTHENTICATION:
				{
					connection_settings[OAUTH_REGISTRATION].Visible = true;
					connection_settings[TENANT_ID].Visible = true;
					connection_settings[GRANT_TYPE].Visible = true;

					if (oauth_registration == CUSTOM)
					{
						connection_settings[CLIENT_ID].Visible = true;

						// Any grant type other than these two shows the client ID alone.
						switch (oauth_grant_type)
						{
							case GrantTypeNames.AuthorizationCode:
								connection_settings[CLIENT_SECRET].Visible = true;
								connection_settings[DESKTOP_REDIRECT_URI].Visible = true;
								break;
							case GrantTypeNames.ClientCredentials:
								connection_settings[CERTIFICATE_PATH].Visible = true;
								connection_settings[CERTIFICATE_PASSWORD].Visible = true;
								break;
						}
					}
					break;
				}

			}
		}

		#endregion

		#region Connection

		/// <summary>
		/// Builds OAuth options from the parsed settings, gets the handler factory from the
		/// context's services, and wraps the handler it creates in OAuthAuthenticationHandler.
		/// </summary>
		private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings connection_settings)
		{
			var oauth_auth_options = new OAuth2AuthenticationOptionsFactory(connection_settings).Create();

			var authentication_handler_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
			var oauth_authentication_handler = authentication_handler_factory.Create(oauth_auth_options);
			return new OAuthAuthenticationHandler(oauth_authentication_handler);
		}

		//optional
		public bool CreateConnection(IContext context, ISettings connection_settings, out SharePointClient? connection)
		{
			// Failures come back as a tuple rather than an exception; the message is logged for
			// the user, and connection is set to null before returning false.
			var result = CreateConnectionCore(context, connection_settings);

			if (result.success)
			{
				connection = result.connection;
				return true;
			}

			context.LogUserErrorMessage(result.errorMessage);

			connection = null;
			return false;
		}

		/// <summary>
		/// Shared by CreateConnection and TestConnection. Any exception from parsing, handler
		/// creation or ConnectionManager.Create is caught, including the NotSupportedException for
		/// an unsupported OAuth registration or grant. It is logged as a warning with its full
		/// text, and only its message is returned.
		/// </summary>
		public (bool success, SharePointClient? connection, string? errorMessage) CreateConnectionCore(
			IContext context, ISettings connection_settings)
		{
			try
			{
				var connection_settings_parsed = ParseConnectionSettings(context, connection_settings);

				// Credential methods still get a handler, a NullOAuthAuthenticationHandler, so
				// ClientContextFactory always receives one.
				IOAuthAuthenticationHandler authentication_handler = connection_settings_parsed.AuthenticationMethod == AuthenticationMethods.OAuth
								? CreateOAuthAuthenticationHandler(context, connection_settings_parsed)
								: new NullOAuthAuthenticationHandler();

				var clientContextFactory = new ClientContextFactory(context.Logger, authentication_handler);

				var connection = ConnectionManager.Create(context.Logger, connection_settings_parsed, clientContextFactory);
				return (true, connection, null);
			}
			catch (Exception e)
			{
				context.Logger.LogWarning(e, e.ToString());
				return (false, null, e.Message);
			}
		}

		/// <summary>
		/// Every text field passes through ReplacePlaceholders, and only Password includes secure
		/// placeholders. OAuth options are parsed only for the OAuth method, so OAuthOptions stays
		/// unset for credential methods. An unrecognised method string leaves AuthenticationMethod
		/// unassigned.
		/// </summary>
		private ConnectionSettings ParseConnectionSettings(IContext context, ISettings connection_settings)
		{
			var return_settings = new ConnectionSettings();

			return_settings.SiteUrl = context.ReplacePlaceholders(connection_settings[SITE_URL].Value);
			return_settings.TenantId = context.ReplacePlaceholders(connection_settings[TENANT_ID].Value);
			return_settings.Username = context.ReplacePlaceholders(connection_settings[USERNAME].Value);
			return_settings.Password = context.ReplacePlaceholders(connection_settings[PASSWORD].Value,
								new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true });
			switch (connection_settings[AUTHENTICATION_METHOD].Value)
			{
				case (SHAREPOINT_ONLINE_AUTHENTICATION):
					return_settings.AuthenticationMethod = AuthenticationMethods.SPO;
					break;
				case (SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION):
					return_settings.AuthenticationMethod = AuthenticationMethods.Legacy;
					break;
				case (OAUTH_AUTHENTICATION):
					return_settings.AuthenticationMethod = AuthenticationMethods.OAuth;
					return_settings.OAuthOptions = ParseOAuthConnectionSettings(context, connection_settings);
					break;
			}

			return return_settings;
		}

		/// <summary>
		/// Parses the grant type before checking the registration, so both branches can use it.
		/// Inbuilt accepts only the authorization code grant and throws for any other. Custom
		/// returns early with the user's own values, and any other registration string throws
		/// NotSupportedException.
		/// </summary>
		private static OAuthConnectionSettings ParseOAuthConnectionSettings(IContext context, ISettings connection_settings)
		{
			var registration = connection_settings[OAUTH_REGISTRATION].Value;

			var grantType = connection_settings[GRANT_TYPE].Value;
			var parsedGrantType = GrantTypeNames.Parse(grantType);

			switch (registration)
			{
				case (INBUILT):
					if (parsedGrantType != OAuth2GrantTypes.AuthorizationCode)
					{
						throw new NotSupportedException($"OAuth grant type '{grantType}' is not supported when using inbuilt registration");
					}
					break;
				case (CUSTOM):
					return new()
					{
						GrantType = parsedGrantType,
						CertificatePath = connection_settings[CERTIFICATE_PATH].Value, // Don't substitute environment variables with the path or password
						CertificatePassword = connection_settings[CERTIFICATE_PASSWORD].Value,
						ClientId = context.ReplacePlaceholders(connection_settings[CLIENT_ID].Value),
						ClientSecret = context.ReplacePlaceholders(connection_settings[CLIENT_SECRET].Value,
								new ReplacePlaceholderOptions { IncludeSecurePlaceholders = true }),
						RedirectUri = context.ReplacePlaceholders(connection_settings[DESKTOP_REDIRECT_URI].Value)
					};
				default:
					throw new NotSupportedException($"OAuth Registration Type '{registration}' is not supported");
			}

			// Reached only for Inbuilt after the grant check, so GrantType here is always the
			// authorization code grant, and the client values come from these fixed strings.
			return new()
			{
				ClientId = "<client-id>",
				ClientSecret = "<client-secret>",
				RedirectUri = "http://localhost:5000/",
				GrantType = parsedGrantType
			};
		}

		#endregion

		// optional - if implemented status polling will be enabled for the connector
		public ActionResult Heartbeat(IBasicContext context) => ActionResult.Success;

		// optional - called when connector dll is first loaded and has no settings meaning any dependencies outside this dll will not resolve correctly e.g. Newtonsoft.Json => use Load function for this (since it is preloaded with shared dlls)
		public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
		{
			service_collection.AddSharedUI();

			return ActionResult.Success;
		}

		// optional
		public ActionResult Unload(IBasicContext context)
		{
			return ActionResult.Success;
		}

		/// <summary>
		/// Parses the settings the same way a connection would and returns OAuth options only for
		/// the OAuth method, or null for either credential method. Exceptions from parsing, such as
		/// an unsupported registration, are not caught here.
		/// </summary>
		public OAuth2AuthenticationOptions? GetAuthenticationOptions(IContext context, ISettings connection_settings)
		{
			var connection_settings_parsed = ParseConnectionSettings(context, connection_settings);

			if (connection_settings_parsed.AuthenticationMethod == AuthenticationMethods.OAuth)
			{
				var optionsFactory = new OAuth2AuthenticationOptionsFactory(connection_settings_parsed);
				return optionsFactory.Create();
			}
			return null;
		}

		/// <summary>
		/// Reuses CreateConnectionCore and disposes any client at once, since only the success flag
		/// and error message are reported. The work runs synchronously, the cancellation token is
		/// never read, and the returned task is already complete.
		/// </summary>
		public Task<(bool success, string? errorMessage)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
		{
			var result = CreateConnectionCore(context, connection_settings);

			result.connection?.Dispose();

			return Task.FromResult<(bool success, string? errorMessage)>((result.success, result.errorMessage));
		}
	}
}

namespace PriraTor.Connectors.SharePointOnline.Client.Utility
{
	/// <summary>
	/// Helpers for keys written as a name followed by a bracketed index.
	/// </summary>
	public class FieldValueUtility
	{
		public static int NumberFromKey(string key)
		{
			// Takes the first bracketed run of digits and strips the brackets, then converts it;
			// for example "Param[3]" gives "[3]", then "3", then 3.
			return StringConverter.ForceConvertToInteger(Regex.Match(key, @"\[\d+\]").Value.Trim('[', ']'));
		}

		public static string NameFromKey(string key)
		{
			// Returns the leading letters and spaces, ignoring case; for example "First Name[2]"
			// gives "First Name", and a key starting with a digit or bracket gives an empty
			// string.
			return Regex.Match(key, @"^[A-Z ]+", RegexOptions.IgnoreCase).Value;
		}
	}
}
