/*
 * Defines the SharePoint Online connector: it registers the document, folder, user/group, upload
 * and retention-label actions and declares the connection settings a user fills in. The same
 * settings later feed CreateConnection, InteractiveAuthorisationParameters and CheckUserAuth,
 * which all start by parsing them through ParseConnectionSettings. The chosen authentication
 * method and OAuth grant type decide which OAuth handler is built and handed to
 * ClientContextFactory and ConnectionManager. CheckUserAuth builds a connection and disposes it at
 * once, turning any exception into a status code and message.
 */
using System;
using System.Collections.Generic;
using PriraTor.Connectors.SharePointOnline.Authentication;
using PriraTor.Connectors.SharePointOnline.Client;
using PriraTor.Connectors.SharePointOnline.Service.Actions;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Integrations.Authentication.OAuth2;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OAuth2GrantTypes = PriraTor.Integrations.Authentication.OAuth2.OAuth2GrantTypes;

namespace PriraTor.Connectors.SharePointOnline.Service
{
	internal class Connector : IConnector
	{
		/// <summary>
		/// Setting keys shared by SettingDefinitions and the parse methods; renaming one breaks
		/// lookups of values that were saved under the old key.
		/// </summary>
		private const string SITE_URL = "SiteUrl";
		private const string USERNAME = "Username";
		private const string PASSWORD = "Password";
		private const string AUTHENTICATION_METHOD = "AuthenticationMethod";
		private const string OAUTH_REGISTRATION = "OAuthRegistration";
		private const string GRANT_TYPE = "GrantType";
		private const string CLIENT_ID = "ClientId";
		private const string CLIENT_SECRET = "ClientSecret";
		private const string REDIRECT_URI = "RedirectUri";
		private const string TENANT_ID = "TenantId";
		private const string CERTIFICATE_PATH = "CertificatePath";
		private const string CERTIFICATE_PASSWORD = "CertificatePassword";

		private const string INBUILT = "Inbuilt";
		private const string CUSTOM = "Custom";

		/// <summary>
		/// Order here is the order of the Authentication Method list; the entries must match the
		/// case labels in ParseConnectionSettings exactly, or a selected value throws
		/// NotSupportedException.
		/// </summary>
		private readonly string[] AUTHENTICATION_METHODS = new[] { SHAREPOINT_ONLINE_AUTHENTICATION, SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION, OAUTH_AUTHENTICATION };
		private const string SHAREPOINT_ONLINE_AUTHENTICATION = "SharePoint Online Credentials";
		private const string SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION = "SharePoint Online Credentials (Legacy)";
		private const string OAUTH_AUTHENTICATION = "OAuth";
		/// <summary>
		/// Values of the OAuth Registration list, matched by ParseOAuthConnectionSettings.
		/// </summary>
		private static readonly string[] OAUTH_REGISTRATIONS = [INBUILT, CUSTOM];

		public string Id { get; } = "Microsoft.SharePoint.Online";
		public string DisplayName { get; } = "SharePoint Online";
		public string Description { get; } = "SharePoint Online Connector";

		public void RegisterActions(IBasicContext context, IConnectorActions actions)
		{
			// Each factory lambda captures this connector, so every provider instance is built
			// around the same connector.
			actions.RegisterType<IDownload, DocumentDownloadProvider>(() => new DocumentDownloadProvider(this),
				new ActionDescription("Document", "Download Document", "Download a document."));
			actions.RegisterType<IBrowse, DocumentAndFolderBrowseProvider>(() => new DocumentAndFolderBrowseProvider(this),
				new ActionDescription("DocumentAndFolder", "Browse Documents and Folders", "Browse for document, folder, or site."));

			// Two ISearch providers are registered; they are told apart by their action ids,
			// "DocumentAndFolder" and "UserAndGroup".
			actions.RegisterType<ISearch, DocumentAndFolderSearchProvider>(() => new DocumentAndFolderSearchProvider(this),
				new ActionDescription("DocumentAndFolder", "Search for Documents and Folders", "Search for documents, folders and/or sites."));
			actions.RegisterType<ISearch, UserAndGroupSearchProvider>(() => new UserAndGroupSearchProvider(this),
				new ActionDescription("UserAndGroup", "User and Group", "Search for a user or group."));
			actions.RegisterType<IUpload, UploadDocumentProvider>(() => new UploadDocumentProvider(this),
				new ActionDescription("UploadDocument", "Upload Document", "Upload a new document or revision."));

			actions.RegisterType<ILookup, RetentionLabelLookup>(() => new RetentionLabelLookup(this),
				new ActionDescription("RetentionLabelLookup", "Lookup Retention Labels", "Lookup available retention labels for site."));
		}

		/// <summary>
		/// Every setting is declared whatever method is chosen; the parse methods decide which ones
		/// are actually read.
		/// </summary>
		public bool SettingDefinitions(IContext context, ISettings connection_settings)
		{
			connection_settings.AddTextSetting(SITE_URL, "SharePoint Site URL",
				"The URL of the SharePoint site to connect to");
			connection_settings.AddTextSetting(TENANT_ID, "Tenant ID",
				"Tenant ID of the OAuth application registered in Azure AD. " +
				"This is only required for Single Tenant Azure AD registration");
			connection_settings.AddTextSetting(USERNAME, USERNAME, "Username on the server");
			connection_settings.AddPasswordSetting(PASSWORD, PASSWORD, "Password on the server");
			// OAuth is the default method, and the description notes that the credential methods
			// only work where the site has legacy authentication enabled.
			connection_settings.AddListSetting(AUTHENTICATION_METHOD, "Authentication Method",
				"Select the authentication method required for this connection. " +
				"SharePoint Online Credentials can only be used with SharePoint Online sites that have legacy authentication enabled.",
				OAUTH_AUTHENTICATION,
				AUTHENTICATION_METHODS);
			connection_settings.AddListSetting(OAUTH_REGISTRATION, "OAuth Registration",
				"OAuth Registration for the connection to use. A custom registration is required if a different Redirect Uri is needed.",
				INBUILT, OAUTH_REGISTRATIONS);
			// The default "Authorization Code" is later turned into an enum by
			// GrantTypeNames.Parse.
			connection_settings.AddListSetting(GRANT_TYPE, "Grant Type", "The OAuth grant type to use",
				"Authorization Code",
				GrantTypeNames.All);
			connection_settings.AddTextSetting(CLIENT_ID, "Client ID",
				"Client ID of the OAuth application registered for SharePoint");
			connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret",
				"Client Secret of the OAuth application registered for SharePoint");
			connection_settings.AddTextSetting(CERTIFICATE_PATH, "Certificate Path",
				"Path of certificate to be used for Azure AD app-only authentication", TextBoxValidations.None, string.Empty);
			connection_settings.AddPasswordSetting(CERTIFICATE_PASSWORD, "Certificate Password",
				"The certificate password (if applicable)", string.Empty);
			connection_settings.AddTextSetting(REDIRECT_URI, "Redirect URI",
				"Redirect URI of the application", TextBoxValidations.None, "https://localhost/api/integrations/oAuthCallback");
			
			return true;
		}

		/// <summary>
		/// Returns status, client and error message; on success the message is null, and on a
		/// missing OAuth token the client is null and the status is BadUserAuthorisation, with no
		/// exception thrown.
		/// </summary>
		public (StatusCodes, SharePointClient, string) CreateConnection(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
		{
			var settings = ParseConnectionSettings(connection_settings);

			IOAuthAuthenticationHandler? oauth_handler = null;
			// Only OAuth needs a real handler; both credential methods get
			// NullOAuthAuthenticationHandler.
			if (settings.AuthenticationMethod == AuthenticationMethods.OAuth)
			{
				switch (settings.OAuthOptions!.GrantType)
				{
					case OAuth2GrantTypes.AuthorizationCode:
						// For Authorization Code the token must already come from the interactive
						// flow; a null authorisation, a null OAuth part, or an empty access token
						// all stop here.
						if (client_authorisation == null || string.IsNullOrEmpty(client_authorisation.OAuth?.AccessToken))
						{
							context.Logger.LogWarning("Client requires OAuth authorisation");
							return (StatusCodes.BadUserAuthorisation, null!, "Client requires OAuth authorisation");
						}
						oauth_handler = new ClientAuthorisationAuthenticationHandler(client_authorisation);
						break;
					// Client Credentials needs no user token; the handler is built from the
					// connection's own OAuth options.
					case OAuth2GrantTypes.ClientCredentials:
						oauth_handler = CreateOAuthAuthenticationHandler(context, settings);
						break;
					default:
						// Reachable for custom registrations, since ParseOAuthConnectionSettings
						// accepts any parsed grant type for Custom.
						throw new NotSupportedException($"OAuth grant type {settings.OAuthOptions.GrantType} is not supported");
				}
			}
			else
			{
				oauth_handler = new NullOAuthAuthenticationHandler();
			}

			var context_factory = new ClientContextFactory(context.Logger, oauth_handler);
			var client = ConnectionManager.Create(context.Logger, settings, context_factory);

			return (StatusCodes.Success, client, null);
		}

		/// <summary>
		/// Resolves IOAuth2AuthenticationHandlerFactory from the context, so that service must be
		/// available from the host when Client Credentials is used.
		/// </summary>
		private static OAuthAuthenticationHandler CreateOAuthAuthenticationHandler(IContext context, ConnectionSettings connection_settings)
		{
			var authentication_options = new OAuth2AuthenticationOptionsFactory(connection_settings).Create();
			return new OAuthAuthenticationHandler(context.GetService<IOAuth2AuthenticationHandlerFactory>()
				.Create(authentication_options));
		}

		/// <summary>
		/// Site URL, tenant, username and password are read for every method; OAuth options are
		/// filled only for OAuth, which is why callers use the null-forgiving operator on
		/// OAuthOptions only inside an OAuth check.
		/// </summary>
		private static ConnectionSettings ParseConnectionSettings(ISettings connection_settings)
		{
			var settings = new ConnectionSettings();
			settings.SiteUrl = connection_settings[SITE_URL].Value;
			settings.TenantId = connection_settings[TENANT_ID].Value;
			settings.Username = connection_settings[USERNAME].Value;
			settings.Password = connection_settings[PASSWORD].Value;

			var authentication_method = connection_settings[AUTHENTICATION_METHOD].Value;
			switch (authentication_method)
			{
				case SHAREPOINT_ONLINE_AUTHENTICATION:
					settings.AuthenticationMethod = AuthenticationMethods.SharePointOnline;
					break;
				case SHAREPOINT_ONLINE_LEGACY_AUTHENTICATION:
					settings.AuthenticationMethod = AuthenticationMethods.SharePointOnlineLegacy;
					break;
				case OAUTH_AUTHENTICATION:
					settings.AuthenticationMethod = AuthenticationMethods.OAuth;
					settings.OAuthOptions = ParseOAuthConnectionSettings(connection_settings);
					break;
				default:
					throw new NotSupportedException($"Authentication method {connection_settings[AUTHENTICATION_METHOD].Value} is not supported");
			}

			return settings;
		}

		/// <summary>
		/// The grant type is parsed before the registration is checked, so a bad grant type fails
		/// in GrantTypeNames.Parse even when the registration is invalid too.
		/// </summary>
		private static OAuthConnectionSettings ParseOAuthConnectionSettings(ISettings connection_settings)
		{
			var oauth_registration = connection_settings[OAUTH_REGISTRATION].Value;
			var grant_type = connection_settings[GRANT_TYPE].Value;
			var grant_type_enum = GrantTypeNames.Parse(grant_type);

			switch (oauth_registration)
			{
				// The inbuilt registration supports only Authorization Code, and it ignores the
				// user's Client ID, Client Secret and certificate settings; only the redirect URI
				// comes from the settings.
				case INBUILT:
					if (grant_type_enum != OAuth2GrantTypes.AuthorizationCode)
					{
						throw new NotSupportedException($"OAuth grant type '{grant_type}' is not supported when using inbuilt registration");
					}

					return new OAuthConnectionSettings()
					{
						GrantType = grant_type_enum,
						ClientId = "YOUR_CLIENT_ID",
						ClientSecret = "YOUR_CLIENT_SECRET",
						RedirectUri = connection_settings[REDIRECT_URI].Value
					};
				// A custom registration takes everything from settings, including certificate path
				// and password, which are empty by default.
				case CUSTOM:
					return new OAuthConnectionSettings()
					{
						GrantType = grant_type_enum,
						CertificatePath = connection_settings[CERTIFICATE_PATH].Value,
						CertificatePassword = connection_settings[CERTIFICATE_PASSWORD].Value,
						ClientId = connection_settings[CLIENT_ID].Value,
						ClientSecret = connection_settings[CLIENT_SECRET].Value,
						RedirectUri = connection_settings[REDIRECT_URI].Value
					};
				default:
					throw new NotSupportedException($"OAuth Registration Type '{oauth_registration}' is not supported");
			}
		}

		/// <summary>
		/// Reports the connector as alive without contacting SharePoint.
		/// </summary>
		public bool Heartbeat(IBasicContext context)
		{
			return true;
		}

		/// <summary>
		/// Tells the host whether a user must sign in interactively before CreateConnection can
		/// succeed.
		/// </summary>
		public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
		{
			var settings = ParseConnectionSettings(connection_settings);
			if (settings.AuthenticationMethod == AuthenticationMethods.OAuth)
			{
				var grant_type = settings.OAuthOptions!.GrantType;
				switch (grant_type)
				{
					// Client Credentials breaks out here and reaches the final assignment below,
					// so it ends with None as well.
					case OAuth2GrantTypes.ClientCredentials:
						authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
						break;
					case OAuth2GrantTypes.AuthorizationCode:
						// The tenant value is sent on both endpoints as the "tenant" parameter,
						// and prompt=select_account asks the user to pick an account.
						var tenant = AzureAdTenant.FromNameOrCommon(settings.TenantId);
						var endpoint_builder = new AzureAdEndpointBuilder(tenant);
						// Scopes depend on the site URL and are joined with single spaces, so the
						// scopes "a" and "b" become "a b".
						var scopes = AzureAppRegistration.GetDelegatedScopes(settings.SiteUrl);
						authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
						authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters()
						{
							GrantType = Sdk.Service.Authorisation.OAuth2GrantTypes.AuthorizationCode,
							AuthorizationEndpointUri = endpoint_builder.GetAuthorisationEndpoint(),
							AuthorizationEndpointAdditionalParameters = new Dictionary<string, string>
							{
								{"tenant", (string)tenant},
								{"prompt", "select_account"}
							},
							TokenEndpointUri = endpoint_builder.GetTokenEndpoint(),
							TokenEndpointAdditionalParameters = new Dictionary<string, string>
							{
								{"tenant", (string)tenant}
							},
							ClientId = settings.OAuthOptions.ClientId,
							ClientSecret = settings.OAuthOptions.ClientSecret,
							RedirectUri = settings.OAuthOptions.RedirectUri,
							Scope = string.Join(' ', scopes)
						};
						// Returns early so the Authorization Code parameters are not overwritten
						// by the fallback below.
						return true;
				}
			}

			// Reached for non-OAuth methods, for Client Credentials, and for any other grant type.
			authorisation_parameters.Type = InteractiveAuthorisationTypes.None;
			return true;
		}

		/// <summary>
		/// Checks authorisation by doing a full connection attempt; parse errors and
		/// NotSupportedException surface as GeneralFailure with the exception message.
		/// </summary>
		public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
		{
			try
			{
				var (status_code, client, error_message) = CreateConnection(context, connection_settings, client_authorisation);
				// The client may be null on the missing-token path, hence the null-conditional
				// dispose.
				client?.Dispose();
				return new ActionResult(status_code, error_message);
			}
			catch (ConnectionException e) when (e.StatusCode == StatusCodes.BadUserAuthorisation)
			{
				context.Logger.LogWarning(e, e.ToString());
				return new ActionResult(StatusCodes.BadUserAuthorisation, e.Message);
			}
			catch (Exception e)
			{
				context.Logger.LogWarning(e, e.ToString());
				return new ActionResult(StatusCodes.GeneralFailure, e.Message);
			}
		}

		/// <summary>
		/// Adds no services to the collection and always reports success.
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
