/*
 * Acts as the connector's entry point for Financial Edge NXT. It registers the lookup, search and
 * upload actions and declares the connection settings. It turns those settings into OAuth2
 * parameters for the SKY API endpoints and builds the accounts payable and general ledger clients
 * the actions use. Load has to run before any client is created, because it builds the shared HTTP
 * client factory that CreateClientApi reads; Unload drops that factory. CheckUserAuth checks
 * credentials by making one real API call and mapping the outcome to a status.
 */
using Blackbaud.AccountsPayableApis;
using PriraTor.Connectors.FinancialEdgeNxt.Service.Actions;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using Microsoft.Extensions.DependencyInjection;
using System;

namespace PriraTor.Connectors.FinancialEdgeNxt.Service
{
	public class Connector : IConnector
	{
		public string Id { get; } = "Blackbaud.FinancialEdge.Nxt";
		public string DisplayName { get; } = "Financial Edge NXT";
		public string Description { get; } = "Financial Edge NXT connector";

		public void RegisterActions(IBasicContext context, IConnectorActions actions)
		{
			// Each factory passes this connector instance, so every action reaches the same
			// _httpClientFactory through CreateAccountsPayableClient or CreateGeneralLedgerClient.
			// Names such as "Account" are reused across ILookup and ISearch registrations, which
			// are different action interfaces.
			actions.RegisterType<Sdk.Service.Actions.ILookup, AccountLookupProvider>(() => new(this), new ActionDescription("Account", "Lookup Accounts", "Lookup accounts."));
			actions.RegisterType<Sdk.Service.Actions.ILookup, LookupInvoiceCustomFields>(() => new(this), new ActionDescription("InvoiceCustomFields", "Lookup Invoice Custom Fields", "Lookup Invoice Custom Fields."));
			actions.RegisterType<Sdk.Service.Actions.ILookup, LookupInvoiceCustomFieldValues>(() => new(this), new ActionDescription("InvoiceCustomFieldValues", "Lookup Invoice Custom Field Values", "Lookup Invoice Custom Field Values."));
			actions.RegisterType<Sdk.Service.Actions.ILookup, ProjectLookupProvider>(() => new(this), new ActionDescription("Project", "Lookup Projects", "Lookup projects."));
			actions.RegisterType<Sdk.Service.Actions.ILookup, LookupTransactionCodes>(() => new(this), new ActionDescription("TransactionCodes", "Lookup Transaction Codes", "Lookup Transaction Codes."));
			actions.RegisterType<Sdk.Service.Actions.ILookup, LookupTransactionCodeValues>(() => new(this), new ActionDescription("TransactionCodeValues", "Lookup Transaction Code Values", "Lookup Transaction Code Values."));
			actions.RegisterType<Sdk.Service.Actions.ILookup, VendorLookupProvider>(() => new(this), new ActionDescription("Vendor", "Lookup Vendors", "Lookup vendors."));
			// This registration has a null description, unlike the others.
			actions.RegisterType<Sdk.Service.Actions.ILookup, VendorDefaultBoxNumbersLookup>(() => new(this), new ActionDescription("VendorDefaultBoxNumbersLookup", "Lookup Vendor Default 1099 Box Numbers", null));
			actions.RegisterType<Sdk.Service.Actions.ISearch, AccountSearchProvider>(() => new(this), new ActionDescription("Account", "Search for Accounts", "Search for accounts."));
			actions.RegisterType<Sdk.Service.Actions.ISearch, ProjectSearchProvider>(() => new(this), new ActionDescription("Project", "Search for Projects", "Search for projects."));
			actions.RegisterType<Sdk.Service.Actions.ISearch, VendorSearchProvider>(() => new(this), new ActionDescription("Vendor", "Search for Vendors", "Search for vendors."));
			actions.RegisterType<Sdk.Service.Actions.IUpload, PurchaseInvoiceUpload>(() => new(this), new ActionDescription("PurchaseInvoice", "Upload Purchase Invoice", "Upload a purchase invoice."));
		}

		/// <summary>
		/// These setting names are written in SettingDefinitions and read back by indexer in
		/// InteractiveAuthorisationParameters, so the two places must use the same strings.
		/// </summary>
		private const string CLIENT_ID = "ClientId";
		private const string CLIENT_SECRET = "ClientSecret";
		private const string REDIRECT_URI = "RedirectUri";
		private const string AUTHORISATION_TYPE = "AuthorisationType";
		/// <summary>
		/// These two strings are both the list values offered to the user and the case labels
		/// matched in InteractiveAuthorisationParameters, so changing one changes both.
		/// </summary>
		private const string IMPLICIT = "Implicit";
		private const string AUTHORIZATION_CODE = "Authorization Code";
		private readonly string[] AUTHORISATION_TYPES = new[] { AUTHORIZATION_CODE, IMPLICIT };
		private const string SKYAPI_APPLICATIONS_URL = "https://developerapp.sky.blackbaud.com/applications";

		public bool SettingDefinitions(IContext context, ISettings connection_settings)
		{
			// The three settings are chained because each Add call returns the settings object;
			// the client secret is added as a password setting.
			connection_settings
				.AddTextSetting(
					setting_name: CLIENT_ID,
					display_name: "Client ID",
					description: $"ID for the application registered at {SKYAPI_APPLICATIONS_URL}")
				.AddPasswordSetting(
					setting_name: CLIENT_SECRET,
					display_name: "Client Secret",
					description: $"Secret for the application registered at {SKYAPI_APPLICATIONS_URL}")
				.AddTextSetting(
					setting_name: REDIRECT_URI,
					display_name: "Redirect URI",
					description: $"Redirect URI (localhost only) for the application registered at ID of the application registered at {SKYAPI_APPLICATIONS_URL}");

			// The authorisation type defaults to Implicit and is limited to the values in
			// AUTHORISATION_TYPES.
			connection_settings
				.AddListSetting(
					setting_name: AUTHORISATION_TYPE,
					display_name: "Authorisation Type",
					description: "The OAuth authorisation type to use",
					default_value: IMPLICIT,
					values: AUTHORISATION_TYPES);

			return true;
		}

		internal AccountsPayableClient CreateAccountsPayableClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation) => CreateClientApi(context, connection_settings, client_authorisation, AccountsPayableClient.Create);
		internal GeneralLedgerClient CreateGeneralLedgerClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation) => CreateClientApi(context, connection_settings, client_authorisation, GeneralLedgerClient.Create);

		/// <summary>
		/// A new Session is made for every client, so each client reads its token from the given
		/// authorisation and has its own cache. It dereferences _httpClientFactory, which is null
		/// before Load or after Unload, so calls outside that window throw.
		/// </summary>
		private THttpClientApi CreateClientApi<THttpClientApi>(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, Func<SkyApi.ISession, System.Net.Http.HttpClient, THttpClientApi> client_factory)
		{
			var session = new Session(context.Logger, client_authorisation);

			var http_client = _httpClientFactory.Create(session);
			var r = client_factory(session, http_client);

			return r;
		}

		/// <summary>
		/// It fills in fixed SKY API authorization and token endpoints and copies the redirect URI,
		/// client ID and client secret straight from the connection settings.
		/// </summary>
		public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
		{
			authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
			authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters();
			authorisation_parameters.OAuth2.AuthorizationEndpointUri = new Uri("https://oauth2.sky.blackbaud.com/authorization");
			authorisation_parameters.OAuth2.TokenEndpointUri = new Uri("https://oauth2.sky.blackbaud.com/token");
			authorisation_parameters.OAuth2.RedirectUri = connection_settings[REDIRECT_URI].Value;
			authorisation_parameters.OAuth2.ClientId = connection_settings[CLIENT_ID].Value;
			authorisation_parameters.OAuth2.ClientSecret = connection_settings[CLIENT_SECRET].Value;

			// A value matching neither case leaves GrantType as whatever a new
			// OAuth2AuthorisationParameters holds by default.
			switch (connection_settings[AUTHORISATION_TYPE].Value)
			{
				case AUTHORIZATION_CODE:
					authorisation_parameters.OAuth2.GrantType = OAuth2GrantTypes.Authorization_Code;
					break;
				case IMPLICIT:
					authorisation_parameters.OAuth2.GrantType = OAuth2GrantTypes.Implicit;
					break;
			}
			return true;
		}

		/// <summary>
		/// Always reports healthy without contacting the service.
		/// </summary>
		public bool Heartbeat(IBasicContext context) => true;

		public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
		{
			try
			{
				// Client creation sits inside the outer try, so a failure here, such as a missing
				// factory, becomes a GenericConnectorError result.
				var accounts_payable_client = CreateAccountsPayableClient(context, connection_settings, client_authorisation);

				try
				{
					// Listing media types acts as the credential probe; the call runs on the
					// thread pool and is blocked on, because this method is synchronous.
					var getting_attachment_types = System.Threading.Tasks.Task.Run(() => accounts_payable_client.ListAccountsPayableMediaTypesAsync());
					getting_attachment_types.GetAwaiter().GetResult();

					return new ActionResult(StatusCodes.OK, null);
				}
				catch (AggregateException e)
				{
					// Rethrows the first inner exception of the flattened aggregate so that the
					// outer handlers, including the 401 filter, see the underlying exception.
					throw e.Flatten().InnerException;
				}
			}
			catch (Blackbaud.SkyApi.HttpClientException e) when (e.StatusCode == 401)
			{
				// Only an HTTP 401 from the SKY API maps to Unauthorized; any other status falls
				// through to the general handler below.
				return new ActionResult(StatusCodes.Unauthorized, e.Message);
			}
			catch (Exception e)
			{
				return new ActionResult(StatusCodes.GenericConnectorError, e.Message);
			}
		}

		public bool Load(IBasicContext context, IServiceCollection service_collection)
		{
			// One factory is built per Load and shared by all clients this connector creates until
			// Unload clears it.
			_httpClientFactory = new(context.Logger, SkyApiSubscription.Instance);
			return true;
		}

		public bool Unload(IBasicContext context)
		{
			_httpClientFactory = null;
			return true;
		}

		private HttpClientFactory _httpClientFactory;
	}
}
