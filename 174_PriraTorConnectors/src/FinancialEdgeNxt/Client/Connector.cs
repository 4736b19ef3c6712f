/*
 * Connects the host's connector framework to an accounts payable and general ledger web API over
 * OAuth2. Setting definitions choose an inbuilt or custom app registration and a grant type.
 * GetAuthenticationOptions turns those settings into OAuth2 options. CreateClientApi wraps the
 * options in a per-call Session that shares a per-connection cache, then hands it to the API
 * client factories. Load must run before any client is created, and Unload drops the factory and
 * every cached session.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Integrations.Authentication;
using PriraTor.Integrations.Authentication.OAuth2;
using PriraTor.Connectors.Shared.Core.Cache;
using PriraTor.Connectors.Shared.OAuthProxy;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.FinancialEdgeNxt.Client.Actions;
using PriraTor.Connectors.FinancialEdgeNxt.SkyApi;

namespace PriraTor.Connectors.FinancialEdgeNxt.Client
{
  /// <summary>
  /// Registers the upload and browse actions, defines the connection settings, builds authenticated
  /// API clients and tests the connection; the HTTP client factory and the per-connection session
  /// table live on this instance between Load and Unload.
  /// </summary>
  public class Connector : IConnector, IAuthenticationFeature, IConnectionTestFeature
  {
    #region Constants

    /// <summary>
    /// Setting ids used as keys into ISettings; renaming one breaks lookups of settings already
    /// saved under the old id.
    /// </summary>
    private const string OAuthRegistration = "OAuthRegistration";
    private const string CLIENT_ID = "ClientId";
    private const string CLIENT_SECRET = "ClientSecret";
    private const string DESKTOP_REDIRECT_URI = "RedirectUri";
    private const string AUTHORISATION_TYPE = "AuthorisationType";
    /// <summary>
    /// These two strings are both the list entries shown to the user and the case-sensitive match
    /// keys in GrantTypeFromName, so they must stay identical in both places.
    /// </summary>
    private const string IMPLICIT = "Implicit";
    private const string AUTHORIZATION_CODE = "Authorization Code";
    private const string Inbuilt = "Inbuilt";
    private const string Custom = "Custom";
    private const string SKYAPI_APPLICATIONS_URL = "https://developerapp.sky.blackbaud.com/applications";

    #endregion

    public string Id { get; } = "FinancialEdgeNxt";

    public string DisplayName { get; } = "Financial Edge NXT";

    public string Description { get; } = "Financial Edge NXT connector";

    public string DocumentationPath { get; } = "";

    #region IConnector Implementation

    /// <summary>
    /// Every factory lambda passes this connector into the action it creates, so the action can
    /// reach the connector's internal client-creation methods.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
      actions.RegisterType<IKfiBrowse, KfiBrowseAccounts>(() => new KfiBrowseAccounts(this), new ActionDescription("BrowseAccounts", "Browse for Account", "Browse for an Account."));
      actions.RegisterType<IKfiBrowse, KfiBrowseInvoices>(() => new KfiBrowseInvoices(this), new ActionDescription("BrowseInvoices", "Browse for Invoice", "Browse for an Invoice."));
      actions.RegisterType<IKfiBrowse, KfiBrowseAddresses>(() => new KfiBrowseAddresses(this), new ActionDescription("BrowseAddresses", "Browse for Address", "Browse for an Vendor's Address."));
      actions.RegisterType<IKfiBrowse, KfiBrowseInvoiceCustomFields>(() => new KfiBrowseInvoiceCustomFields(this), new ActionDescription("BrowseInvoiceCustomFields", "Browse for Invoice Custom Field", "Browse for an Invoice Custom Field."));
      actions.RegisterType<IKfiBrowse, KfiBrowseInvoiceCustomFieldValues>(() => new KfiBrowseInvoiceCustomFieldValues(this), new ActionDescription("BrowseInvoiceCustomFieldValues", "Browse for Invoice Custom Field Value", "Browse for an Invoice Custom Field Value."));
      actions.RegisterType<IKfiBrowse, KfiBrowseProjects>(() => new KfiBrowseProjects(this), new ActionDescription("BrowseProjects", "Browse for Project", "Browse for a Project."));
      actions.RegisterType<IKfiBrowse, KfiBrowseTransactionCodes>(() => new KfiBrowseTransactionCodes(this), new ActionDescription("BrowseTransactionCodes", "Browse for Transaction Code", "Browse for an Transaction Code."));
      actions.RegisterType<IKfiBrowse, KfiBrowseTransactionCodeValues>(() => new KfiBrowseTransactionCodeValues(this), new ActionDescription("BrowseTransactionCodeValues", "Browse for Transaction Code Value", "Browse for an Transaction Code Value."));
      actions.RegisterType<IKfiBrowse, KfiBrowseVendors>(() => new KfiBrowseVendors(this), new ActionDescription("BrowseVendors", "Browse for Vendor", "Browse for a Vendor."));

      // The lookups are registered under the same browse interface as the browse actions and are
      // told apart only by their action ids.
      actions.RegisterType<IKfiBrowse, VendorDefaultBoxNumbersLookup>(() => new VendorDefaultBoxNumbersLookup(this), new ActionDescription("VendorDefaultBoxNumbersLookup", "Lookup Vendor Default 1099 Box Numbers", null));
      actions.RegisterType<IKfiBrowse, VendorInvoiceLookup>(() => new VendorInvoiceLookup(this), new ActionDescription("VendorInvoiceLookup", "Lookup Vendor Invoice", "Lookup a vendor invoice."));

      actions.RegisterType<IAsyncUploadDocument, PurchaseInvoiceUpload>(() => new PurchaseInvoiceUpload(this), new ActionDescription("PurchaseInvoiceUpload", "Upload Purchase Invoice", "Upload a purchase invoice."));
      actions.RegisterType<IAsyncUploadDocument, PurchaseInvoiceAttachmentUpload>(() => new PurchaseInvoiceAttachmentUpload(this), new ActionDescription("PurchaseInvoiceAttachmentUpload", "Upload Purchase Invoice Attachment", "Upload a purchase invoice attachment to existing purchase invoice."));
    }

    public bool SettingDefinitions(IContext context, ISettings connection_settings)
    {
      connection_settings.AddListSetting(OAuthRegistration, "OAuth Registration", "This should be Inbuilt unless directed otherwise by PriraTor Support team", ConnectorEditModes.RequiredAndVisible, Inbuilt, OAuthRegistrations);
      connection_settings.AddListSetting(AUTHORISATION_TYPE, "Authorisation Type", "The OAuth authorisation type to use, default is Implicit. Only use Authorization Code for background tasks (such as Routing) where UI interaction is not possible", ConnectorEditModes.RequiredAndVisible, IMPLICIT, AUTHORISATION_TYPES);
      connection_settings.AddTextSetting(CLIENT_ID, "Client ID", "ID for the application registered at https://developerapp.sky.blackbaud.com/applications");
      connection_settings.AddPasswordSetting(CLIENT_SECRET, "Client Secret", "Secret for the application registered at https://developerapp.sky.blackbaud.com/applications");
      connection_settings.AddTextSetting(DESKTOP_REDIRECT_URI, "Desktop Redirect URL", "Redirect URI (localhost only) for the application registered at ID of the application registered at https://developerapp.sky.blackbaud.com/applications");

      // Hooking both events keeps Client ID and Client Secret visibility in step with OAuth
      // Registration, both when the editor opens and while the user edits.
      connection_settings.InitialisedForEdit += OnConnectionSettingsInitialised;
      connection_settings.SettingChanging += OnConnectionSettingsChanging;

      return true;
    }

    private void OnConnectionSettingsInitialised(object sender, SettingsInitialisedEventArgs e)
    {
      // On open, the stored registration value decides visibility; for example, a saved "Inbuilt"
      // hides both custom credential fields.
      UpdateSettingsVisibility(e.ActionSettings, e.ActionSettings[OAuthRegistration].Value);
    }

    private void OnConnectionSettingsChanging(object sender, SettingChangingEventArgs e)
    {
      // Only a change to OAuth Registration affects visibility, and e.NewValue is used rather than
      // the setting's current Value, which still holds the old choice during this event.
      if (e.CurrentSetting.Id == OAuthRegistration) {
        UpdateSettingsVisibility(e.ActionSettings, e.NewValue);
      }
    }

    private readonly string[] AUTHORISATION_TYPES = { AUTHORIZATION_CODE, IMPLICIT };

    private static readonly string[] OAuthRegistrations = { Inbuilt, Custom };

    /// <summary>
    /// Only the custom credential fields are toggled; the redirect URI setting is always left
    /// visible. Any value other than exactly "Custom" hides them.
    /// </summary>
    private static void UpdateSettingsVisibility(ISettings connection_settings, string oauth_registration)
    {
      var visible = oauth_registration == Custom;
      connection_settings[CLIENT_ID].Visible = visible;
      connection_settings[CLIENT_SECRET].Visible = visible;
    }
    #endregion // IConnector Implementation
    #region IAuthenticationFeature Implementation

    /// <summary>
    /// Matching is exact and case-sensitive, so a stored "implicit" or an empty value throws
    /// ArgumentOutOfRangeException instead of falling back to a default.
    /// </summary>
    private static OAuth2GrantTypes GrantTypeFromName(string name)
    {
      return name switch {
        AUTHORIZATION_CODE => OAuth2GrantTypes.AuthorizationCode,
        IMPLICIT => OAuth2GrantTypes.Implicit,
        _ => throw new ArgumentOutOfRangeException(nameof(name))
      };
    }

    /// <summary>
    /// Fails before any network call if the authorisation type or registration value is
    /// unrecognised, because both lookups throw.
    /// </summary>
    public OAuth2AuthenticationOptions GetAuthenticationOptions(IContext context, ISettings connection_settings)
    {
      var app_registration = GetAppRegistration(connection_settings);

      var options = new OAuth2AuthenticationOptions()
      {
        GrantType = GrantTypeFromName(connection_settings[AUTHORISATION_TYPE].Value),
        AuthorizationEndpointUri = new Uri("https://oauth2.sky.blackbaud.com/authorization"),
        TokenEndpointUri = new Uri("https://oauth2.sky.blackbaud.com/token"),
        ClientAuthenticationMethod = ClientAuthenticationMethods.AuthorizationHeader,
        ClientId = app_registration.ClientId,
        ClientSecret = app_registration.ClientSecret,
        DesktopRedirectUri = connection_settings[DESKTOP_REDIRECT_URI].Value
      };

      // The built-in client id, compared case-insensitively, is the signal to pass the options to
      // MapToProxyService from the shared OAuth proxy namespace; custom registrations keep the
      // endpoints set above.
      if (string.Equals(options.ClientId, "YOUR_INBUILT_CLIENT_ID", StringComparison.CurrentCultureIgnoreCase)) {
        options.MapToProxyService();
      }

      return options;
    }

    /// <summary>
    /// Inbuilt always returns the fixed built-in pair and ignores any values left in the custom
    /// Client ID and Client Secret fields; any other value throws.
    /// </summary>
    private static (string ClientId, string ClientSecret) GetAppRegistration(ISettings connection_settings)
    {
      return connection_settings[OAuthRegistration].Value switch {
        Inbuilt => (ClientId: "YOUR_INBUILT_CLIENT_ID", ClientSecret: "YOUR_INBUILT_CLIENT_SECRET"),
        Custom => (ClientId: connection_settings[CLIENT_ID].Value, ClientSecret: connection_settings[CLIENT_SECRET].Value),
        _ => throw new Exception($"OAuth Registration '{connection_settings[OAuthRegistration].Value}' is not supported"),
      };
    }

    /// <summary>
    /// Thin wrappers that only pick which generated API client CreateClientApi should build.
    /// </summary>
    internal AccountsPayableClient CreateAccountsPayableClient(IContext context, ISettings connection_settings)
    {
      return CreateClientApi(context, connection_settings, AccountsPayableClient.Create);
    }

    internal GeneralLedgerClient CreateGeneralLedgerClient(IContext context, ISettings connection_settings)
    {
      return CreateClientApi(context, connection_settings, GeneralLedgerClient.Create);
    }

    /// <summary>
    /// Each call builds a new OAuth2 handler and a new Session. Only the SessionData, and with it
    /// the cache, is reused across calls for the same connection id. It throws if the connection id
    /// is missing or Load has not run.
    /// </summary>
    private THttpClientApi CreateClientApi<THttpClientApi>(IContext context, ISettings connection_settings, Func<ISession, System.Net.Http.HttpClient, THttpClientApi> client_factory)
    {
      // NOTE: We require a connection id because the token management is handled by our code (ie. SDK does not
      //       manage it) to persist and refresh the token as required by the underlying authentication service.
      //       It works because BeltafenCapture looks after the connection id. Our own testing though must use a
      //       profile to generate this connection id or the caching won't work.
      if (string.IsNullOrEmpty(context.ConnectionId)) {
        throw new Exception("A connection id is required for OAuth token management and data caching but there is none available in the current context. Please migrate your connection settings to a connection profile to resolve this issue.");
      }

      // The handler factory comes from the context's services, so token persistence and refresh
      // follow whatever implementation the host registered.
      var authentication_factory = context.GetService<IOAuth2AuthenticationHandlerFactory>();
      var auth_options = GetAuthenticationOptions(context, connection_settings);

      var handler = authentication_factory.Create(auth_options);

      // The first call for a connection id creates its SessionData and later calls reuse it; for
      // example, two clients created for connection "A" share one CacheManager, while connection
      // "B" gets its own.
      if (!_sessions.TryGetValue(context.ConnectionId, out var session_data)) {
        context.Logger.LogInformation("Creating new session data: ConnectionId={0}", context.ConnectionId);
        session_data = new SessionData(key: context.ConnectionId);
        _sessions.Add(context.ConnectionId, session_data);
      }

      context.Logger.LogInformation($"Creating session: ConnectionId='{context.ConnectionId}'");
      var session = new Session(context.Logger, session_data, handler);

      // The cast hands the session to the factory as its authentication handler, so the HTTP
      // client gets its tokens from Session.GetAccessTokenAsync.
      var client = _httpClientFactory.Create((Blackbaud.AccountsPayableApis.IAuthenticationHandler)session);
      var result = client_factory(session, client);
      return result;
    }

    #endregion // IAuthenticationFeature Implementation
    #region ILifetimeManager Implementation

    public ActionResult Heartbeat(IBasicContext context)
    {
      return ActionResult.OK;
    }

    /// <summary>
    /// Creates the HTTP client factory and an empty session table; CreateClientApi depends on both,
    /// so this must run before any action or connection test.
    /// </summary>
    public ActionResult Load(IBasicContext context, IServiceCollection service_collection)
    {
      service_collection.AddSharedUI();
      _httpClientFactory = new Blackbaud.AccountsPayableApis.HttpClientFactory(context.Logger, SkyApiSubscription.Instance);
      _sessions = new Dictionary<string, SessionData>();
      return ActionResult.OK;
    }

    public ActionResult Unload(IBasicContext context)
    {
      _httpClientFactory = null;
      // Clearing the table drops every connection's shared cache; the null-conditional covers an
      // Unload that runs without a prior Load.
      _sessions?.Clear();
      return ActionResult.OK;
    }

    #endregion // ILifetimeManager Implementation
    #region IConnectionTestFeature Implementation

    /// <summary>
    /// Success means the media-types request returned a non-null response; the call exercises token
    /// acquisition and one authenticated request.
    /// </summary>
    public async Task<(bool, string)> TestConnection(IContext context, ISettings connection_settings, CancellationToken cancellation_token)
    {
      try {
        var accounts_payable_client = CreateAccountsPayableClient(context, connection_settings);
        var response = await accounts_payable_client.ListAccountsPayableMediaTypesAsync(cancellation_token).ConfigureAwait(continueOnCapturedContext: false);
        return (Success: response != null, Message: string.Empty);
      }
      catch (OperationCanceledException) {
        // Cancellation is rethrown so callers see a cancelled test rather than a failed one.
        throw;
      }
      catch (Exception e) {
        // Every other error, including a missing connection id or an unknown setting value,
        // becomes a failed result carrying the exception message.
        return (Success: false, Message: e.Message);
      }
    }

    #endregion // IConnectionTestFeature Implementation
    #region Private Members

    private Blackbaud.AccountsPayableApis.HttpClientFactory _httpClientFactory;
    /// <summary>
    /// Keyed by connection id and kept for the connector's lifetime, so each connection's cache
    /// outlives the individual clients built over it.
    /// </summary>
    private Dictionary<string, SessionData> _sessions;
    #endregion
  }

  /// <summary>
  /// Short-lived per-client wrapper: tokens come from the OAuth2 handler created for this call,
  /// while Cache is the SessionData cache shared by all sessions of the same connection.
  /// </summary>
  internal class Session : ISession, Blackbaud.AccountsPayableApis.IAuthenticationHandler
  {
    public Session(ILogger logger, SessionData session_data, IOAuth2AuthenticationHandler authentication_handler)
    {
      _logger = logger;
      _authenticationHandler = authentication_handler;
      Cache = session_data.Cache;
    }

    #region ISession Implementation

    public CacheManager Cache { get; }

    public bool CanBeInvalidated => true;

    /// <summary>
    /// Returns null when the handler yields no token, rather than throwing.
    /// </summary>
    public async Task<string> GetAccessTokenAsync(CancellationToken cancellation_token)
    {
      var auth_token = await _authenticationHandler.GetOrRenewTokenAsync(cancellation_token).ConfigureAwait(continueOnCapturedContext: false);
      return auth_token?.AccessToken;
    }

    /// <summary>
    /// The token is invalidated before the cache is cleared, so if InvalidateTokenAsync throws, the
    /// cached data is left in place.
    /// </summary>
    public async Task InvalidateAsync(CancellationToken cancellation_token)
    {
      await _authenticationHandler.InvalidateTokenAsync(cancellation_token).ConfigureAwait(continueOnCapturedContext: false);
      InvalidateCache();
    }

    private void InvalidateCache()
    {
      _logger.LogInformation($"Invalidating session cache");
      // This clears the shared SessionData cache, so every other Session on the same connection id
      // also loses its cached data.
      Cache.Clear();
    }

    #endregion // ISession Implementation
    #region Private Members

    private readonly ILogger _logger;
    private readonly IOAuth2AuthenticationHandler _authenticationHandler;
    #endregion
  }

  /// <summary>
  /// One instance per connection id lives in the connector's session table; it owns the
  /// CacheManager that successive Sessions for that connection reuse.
  /// </summary>
  internal class SessionData
  {
    public SessionData(string key)
    {
      Key = key;
      Cache = new CacheManager();
    }
    #region Properties

    public string Key { get; }

    public CacheManager Cache { get; }

    #endregion
  }
}
