/*
 * Connects the platform to Financial Edge NXT through Blackbaud SKY API. It registers the lookup
 * and search actions, declares the connection settings, turns those settings into OAuth 2
 * parameters, and builds accounts payable and general ledger clients for the actions. Load must
 * run before any client is created, because it builds the HTTP client factory that every client
 * comes from; Unload clears that factory. Each action is constructed with this connector and calls
 * back into it for clients. CheckUserAuthAsync confirms that a token works by making one accounts
 * payable call.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Blackbaud.AccountsPayableApis;
using PriraTor.Connectors.FinancialEdgeNxt.Actions;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;
using PriraTor.WebApps.Connectors.OAuthProxy;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;
using SdkHttpClientException = Blackbaud.SkyApi.HttpClientException;

namespace PriraTor.Connectors.FinancialEdgeNxt;

#pragma warning disable CA1812 // Avoid uninstantiated internal classes

public class Connector : IConnector
{
  #region Fields

  /// <summary>
  /// These are the keys under which connection settings are stored, and
  /// InteractiveAuthorisationParameters reads them back with the same keys.
  /// </summary>
  private const string ClientId = "ClientId";
  private const string ClientSecret = "ClientSecret";
  private const string RedirectUri = "RedirectUri";
  private const string AuthorisationType = "AuthorisationType";
  private const string Implicit = "Implicit";
  /// <summary>
  /// This spelling, with the space, is both a shown list choice and the value that the grant type
  /// switch matches.
  /// </summary>
  private const string AuthorizationCode = "Authorization Code";

  private const string SkyApiApplicationsUrl = "https://developerapp.sky.blackbaud.com/applications";

  /// <summary>
  /// These are the choices offered for the authorisation type setting, which defaults to Implicit.
  /// </summary>
  private readonly string[] _authorisationTypes = { AuthorizationCode, Implicit };

  /// <summary>
  /// This is null until Load runs and null again after Unload; CreateClientApi dereferences it
  /// without a check.
  /// </summary>
  private HttpClientFactory? _httpClientFactory;

  #endregion Fields

  #region Properties

  public string Id { get; } = "Blackbaud.FinancialEdge.Nxt";
  public string DisplayName { get; } = "Financial Edge NXT";
  public string Description { get; } = "Financial Edge NXT connector";

  /// <summary>The failures the actions report (SearchProviderBase tracks them here).</summary>
  public PriraTor.Utilities.ConnectorTelemetry Telemetry { get; } = new();

  #endregion Properties

  #region Methods

  /// <summary>
  /// Registers eight lookups and three searches, and each factory closes over this connector so the
  /// action can ask it for clients. The names Account, Project and Vendor each appear once as a
  /// lookup and once as a search, and the ILookup or ISearch type tells them apart.
  /// </summary>
  public void RegisterActions(IContext context, IConnectorActions actions)
  {
    actions.RegisterType<ILookup, AccountLookupProvider>(
    () => new AccountLookupProvider(this),
    new ActionDescription("Account", "Lookup Accounts", "Lookup accounts."));

    actions.RegisterType<ILookup, LookupInvoiceCustomFields>(
      () => new LookupInvoiceCustomFields(this),
      new ActionDescription("InvoiceCustomFields", "Lookup Invoice Custom Fields", "Lookup Invoice Custom Fields."));

    actions.RegisterType<ILookup, LookupInvoiceCustomFieldValues>(
      () => new LookupInvoiceCustomFieldValues(this),
      new ActionDescription("InvoiceCustomFieldValues", "Lookup Invoice Custom Field Values", "Lookup Invoice Custom Field Values."));

    actions.RegisterType<ILookup, ProjectLookupProvider>(
      () => new ProjectLookupProvider(this),
      new ActionDescription("Project", "Lookup Projects", "Lookup projects."));

    actions.RegisterType<ILookup, LookupTransactionCodes>(
      () => new LookupTransactionCodes(this),
      new ActionDescription("TransactionCodes", "Lookup Transaction Codes", "Lookup Transaction Codes."));

    actions.RegisterType<ILookup, LookupTransactionCodeValues>(
      () => new LookupTransactionCodeValues(this),
      new ActionDescription("TransactionCodeValues", "Lookup Transaction Code Values", "Lookup Transaction Code Values."));

    actions.RegisterType<ILookup, VendorLookupProvider>(
      () => new VendorLookupProvider(this),
      new ActionDescription("Vendor", "Lookup Vendors", "Lookup vendors."));

    // This is the only lookup registered without a description.
    actions.RegisterType<ILookup, VendorDefaultBoxNumbersLookup>(
      () => new VendorDefaultBoxNumbersLookup(this),
      new ActionDescription("VendorDefaultBoxNumbersLookup", "Lookup Vendor Default 1099 Box Numbers", null));

    actions.RegisterType<ISearch, AccountSearchProvider>(
      () => new AccountSearchProvider(this),
      new ActionDescription("Account", "Search for Accounts", "Search for accounts."));

    actions.RegisterType<ISearch, ProjectSearchProvider>(
      () => new ProjectSearchProvider(this),
      new ActionDescription("Project", "Search for Projects", "Search for projects."));

    actions.RegisterType<ISearch, VendorSearchProvider>(
      () => new VendorSearchProvider(this),
      new ActionDescription("Vendor", "Search for Vendors", "Search for vendors."));
  }

  /// <summary>
  /// Declares the client ID, client secret, redirect URI and authorisation type settings, and
  /// always reports success.
  /// </summary>
  public bool SettingDefinitions(IContext context, ISettings connectionSettings)
  {
    connectionSettings.AddTextSetting(
      ClientId,
      "Client ID",
      $"ID for the application registered at {SkyApiApplicationsUrl}");

    connectionSettings.AddPasswordSetting(
      ClientSecret,
      "Client Secret",
      $"Secret for the application registered at {SkyApiApplicationsUrl}", suggestedValue: "");

    connectionSettings.AddTextSetting(
      RedirectUri,
      "Redirect URI",
      $"Redirect URI (localhost only) for the application registered at ID of the application registered at {SkyApiApplicationsUrl}");

    connectionSettings.AddListSetting(
      AuthorisationType,
      "Authorisation Type",
      "The OAuth authorisation type to use",
      Implicit,
      _authorisationTypes);

    return true;
  }

  public AccountsPayableClient CreateAccountsPayableClient(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation) =>
    CreateClientApi(context, connectionSettings, clientAuthorisation, AccountsPayableClient.Create);

  public GeneralLedgerClient CreateGeneralLedgerClient(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation) =>
    CreateClientApi(context, connectionSettings, clientAuthorisation, GeneralLedgerClient.Create);

  /// <summary>
  /// Each call makes a new Session from the logger and the authorisation, builds the HTTP client
  /// from that session through the factory, and passes both to the given client constructor. As a
  /// result, no two clients share a session object.
  /// </summary>
  private THttpClientApi CreateClientApi<THttpClientApi>(
    IContext context,
    ISettings connectionSettings,
    ClientAuthorisation clientAuthorisation,
    Func<ISession, HttpClient, THttpClientApi> clientFactory)
  {
    var activeSession = new Session(context.Logger, clientAuthorisation);
    // Throws NullReferenceException if Load has not run or if Unload has cleared the factory.
    var httpClient = _httpClientFactory!.Create(activeSession);
    return clientFactory(activeSession, httpClient);
  }

  public bool InteractiveAuthorisationParameters(
    IContext context,
    ISettings connectionSettings,
    InteractiveAuthorisationParameters authorisationParameters)
  {
    /*
     * Reference: https://developer.blackbaud.com/skyapi/docs/authorization/auth-code-flow/requesting-authorization-code
     * Reference: https://developer.blackbaud.com/skyapi/docs/authorization/auth-code-flow/exchanging-authorization-code/daf
     */

    authorisationParameters.Type = InteractiveAuthorisationTypes.OAuth;

    // A fresh OAuth 2 object replaces anything previously set on these parameters.
    authorisationParameters.OAuth2 = new();
    authorisationParameters.OAuth2.AuthorizationEndpointUri = new Uri("https://oauth2.sky.blackbaud.com/authorization");
    authorisationParameters.OAuth2.TokenEndpointUri = new Uri("https://oauth2.sky.blackbaud.com/token");
    // The Uri constructor throws if the stored redirect setting is not an absolute URI.
    authorisationParameters.OAuth2.RedirectUri = new Uri(connectionSettings[RedirectUri].Value);
    // The client ID and secret are sent in the token request body, following the OAuth 2
    // client_secret_post method.
    authorisationParameters.OAuth2.ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecretPost;

    authorisationParameters.OAuth2.ClientId = connectionSettings[ClientId].Value;
    authorisationParameters.OAuth2.ClientSecret = connectionSettings[ClientSecret].Value;

    // A value that matches neither choice leaves the grant type at the new OAuth 2 object's
    // default.
    switch (connectionSettings[AuthorisationType].Value)
    {
      case AuthorizationCode:
        authorisationParameters.OAuth2.GrantType = OAuth2GrantTypes.AuthorizationCode;
        break;

      case Implicit:
        authorisationParameters.OAuth2.GrantType = OAuth2GrantTypes.Implicit;
        break;
    }

    /* Use OAuth Proxy Service for built-in client ID */
    if (String.Equals(authorisationParameters.OAuth2.ClientId, "<built-in-client-id>", StringComparison.CurrentCultureIgnoreCase))
    {
      // This must come after the endpoint assignment above, because the mapping copies the current
      // authorization endpoint into the forwarded parameter before replacing it.
      authorisationParameters.OAuth2.MapToProxyService();
    }

    return true;
  }

  /// <summary>
  /// Always reports the connector as alive without contacting the API.
  /// </summary>
  public bool Heartbeat(IContext context) => true;

  /// <summary>
  /// Returns Success if the call goes through, NotAuthorised with the message on an HTTP 401 from
  /// the SDK, and UnexpectedError with the message for any other exception, so this method never
  /// throws.
  /// </summary>
  public async Task<ActionResult> CheckUserAuthAsync(IContext context, ISettings connectionSettings, ClientAuthorisation clientAuthorisation, CancellationToken cancellationToken)
  {
    try
    {
      var client = CreateAccountsPayableClient(context, connectionSettings, clientAuthorisation);
      // The response is discarded because only whether the request succeeds matters.
      await client.ListAccountsPayableMediaTypesAsync();
      return new ActionResult(StatusCodes.Success);
    }
    catch (SdkHttpClientException exception) when (exception.StatusCode == 401)
    {
      return new ActionResult(StatusCodes.NotAuthorised, exception.Message);
    }
    catch (Exception exception)
    {
      return new ActionResult(StatusCodes.UnexpectedError, exception.Message);
    }
  }

  public bool Load(IContext context)
  {
    // Every later client is built through this factory, which holds the context logger and the
    // shared SKY API subscription.
    _httpClientFactory = new(context.Logger, SkyApiSubscription.Instance);
    return true;
  }

  public bool Unload(IContext context)
  {
    // After this, creating a client fails until Load runs again.
    _httpClientFactory = null;
    return true;
  }

  #endregion Methods
}
