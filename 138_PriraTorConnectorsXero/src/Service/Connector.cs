/*
 * Registers the service-side actions, declares the redirect and tenant settings and the
 * authorisation-code sign-in, and builds a client for each call. Every action is constructed with
 * this connector and gets its client from CreateApiClient. CreateApiClient checks the access
 * token, parses the tenant setting, and fetches or creates the SessionData cached under the tenant
 * id and the token's user id. Load and Unload reset that cache, so an entry lasts from its first
 * use until the next reset and is shared by all actions for the same tenant and user.
 * CheckUserAuth goes through the same path and confirms it with one tax-rate request.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Xero.Library;
using PriraTor.Connectors.Xero.Service.Actions;
using Xero.NetStandard.OAuth2.Model.Accounting;

namespace PriraTor.Connectors.Xero.Service;

/// <summary>
/// The service-side (routing server) Xero connector that the actions in Service/Actions are written for: the Tenant
/// and Redirect URL settings, the OAuth2 sign-in parameters, the lookups, searches and invoice header upload, and
/// the API client for a call's client authorisation. Tenant caches are kept per tenant and Xero user, as the web
/// connector keeps them.
/// </summary>
public class Connector : IConnector
{
    /// <summary>
    /// The same keys define the settings and read them back in InteractiveAuthorisationParameters
    /// and CreateApiClient, so changing one here orphans the values already saved under the old
    /// key.
    /// </summary>
    private const string REDIRECT_URI = "RedirectUri";
    private const string TENANT = "Tenant";

    /// <summary>
    /// Entries are added only by CreateApiClient and are dropped only when the whole map is
    /// replaced in Load or cleared in Unload. The map therefore grows by one entry for each
    /// distinct tenant and user pair seen between those calls.
    /// </summary>
    private Dictionary<SessionKey, SessionData> _sessions = new();

    public string Id => "Xero.OAuth2";
    public string DisplayName => "Xero";
    public string Description => "Provides browse and upload functionality for Xero accounting software";

    /// <summary>
    /// Each registration pairs an action interface with a factory, so every created action gets
    /// this connector and, through it, the shared session cache. The searches and lookups take
    /// their action name from nameof of their definition class, so renaming such a class renames
    /// the action.
    /// </summary>
    public void RegisterActions(IBasicContext context, IConnectorActions actions)
    {
        actions.RegisterType<ILookup, Lookup<Currency>>(() => new Lookup<Currency>(this, new LookupCurrency()),
            new ActionDescription(nameof(LookupCurrency), "Lookup Currency", "Lookup Currency"));
        actions.RegisterType<ILookup, Lookup<TaxRate>>(() => new Lookup<TaxRate>(this, new LookupTaxRates()),
            new ActionDescription(nameof(LookupTaxRates), "Lookup Tax Rates", "Lookup Tax Rates"));
        actions.RegisterType<ILookup, Lookup<TrackingCategory>>(() => new Lookup<TrackingCategory>(this, new LookupTrackingCategory()),
            new ActionDescription(nameof(LookupTrackingCategory), "Lookup Tracking Category", "Lookup Tracking Category"));
        actions.RegisterType<ILookup, Lookup<TrackingOption>>(() => new Lookup<TrackingOption>(this, new LookupTrackingCategoryOptions()),
            new ActionDescription(nameof(LookupTrackingCategoryOptions), "Lookup Tracking Category Options", "Lookup Tracking Category Options"));
        actions.RegisterType<ISearch, Search<Account>>(() => new Search<Account>(this, new SearchAccounts()),
            new ActionDescription(nameof(SearchAccounts), "Search Accounts", "Search Accounts"));
        actions.RegisterType<ISearch, Search<Contact>>(() => new Search<Contact>(this, new SearchContacts()),
            new ActionDescription(nameof(SearchContacts), "Search Contacts", "Search Contacts"));
        actions.RegisterType<ISearch, Search<Item>>(() => new Search<Item>(this, new SearchInventoryItems()),
            new ActionDescription(nameof(SearchInventoryItems), "Search Inventory Items", "Search Inventory Items"));
        actions.RegisterType<ISearch, Search<PurchaseOrder>>(() => new Search<PurchaseOrder>(this, new SearchPurchaseOrders()),
            new ActionDescription(nameof(SearchPurchaseOrders), "Search Purchase Orders", "Search Purchase Orders"));
        // The upload's action name is a literal, so renaming InvoiceHeaderUploadProvider leaves it
        // unchanged.
        actions.RegisterType<IUpload, InvoiceHeaderUploadProvider>(() => new InvoiceHeaderUploadProvider(this),
            new ActionDescription("UploadInvoiceHeader", "Upload Invoice Header", "Upload Invoice Header"));
    }

    public bool Load(IBasicContext context, IServiceCollection service_collection)
    {
        // The map is replaced rather than cleared, so nothing cached before this Load survives it.
        _sessions = new Dictionary<SessionKey, SessionData>();
        return true;
    }

    public bool SettingDefinitions(IContext context, ISettings setting_definitions)
    {
        setting_definitions.AddTextSetting(REDIRECT_URI, "Redirect URL", "Redirect URI for the application registration");
        // The tenant setting uses its key as its label and has an empty description;
        // CreateApiClient parses its value on every call.
        setting_definitions.AddTextSetting(TENANT, TENANT, "");
        return true;
    }

    public bool InteractiveAuthorisationParameters(IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters)
    {
        authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
        // Only RedirectUri depends on the connection; everything else is fixed. The offline_access
        // scope asks the OAuth server for a refresh token alongside the access token.
        authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters
        {
            GrantType = OAuth2GrantTypes.AuthorizationCode,
            AuthorizationEndpointUri = new Uri("https://login.xero.com/identity/connect/authorize"),
            TokenEndpointUri = new Uri("https://identity.xero.com/connect/token"),
            ClientId = "YOUR_XERO_CLIENT_ID",
            ClientSecret = "YOUR_XERO_CLIENT_SECRET",
            RedirectUri = connection_settings[REDIRECT_URI].Value,
            Scope = "openid profile offline_access files accounting.settings.read accounting.transactions accounting.contacts accounting.attachments",
        };
        return true;
    }

    public ActionResult CheckUserAuth(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
    {
        try
        {
            // CreateApiClient returns a failed status without throwing when the token is missing
            // (Unauthorised) or the tenant is bad (Error), and that status is passed on unchanged.
            // A token without a usable user claim throws UnauthorisedException, which the first
            // catch reports as Unauthorised. A token that cannot be read as a JWT throws from
            // ReadJwtToken and falls to the general catch as Error.
            var (status, client) = CreateApiClient(context, connection_settings, client_authorisation);
            if (status.Status != StatusCodes.Success)
            {
                return status;
            }
            // Any tax rate answer shows the token and tenant work.
            client.GetTaxRatesAsync(null, 0, false).GetAwaiter().GetResult();
            return new ActionResult(StatusCodes.Success);
        }
        catch (UnauthorisedException ex)
        {
            // Authorisation failures are logged as warnings and every other failure as an error;
            // both return the exception message to the caller.
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult(StatusCodes.Unauthorised, ex.Message);
        }
        catch (Exception ex)
        {
            context.Logger.LogError(ex, ex.ToString());
            return new ActionResult(StatusCodes.Error, ex.Message);
        }
    }

    /// <summary>
    /// Always reports healthy; no remote call is made.
    /// </summary>
    public bool Heartbeat(IBasicContext context) => true;

    public bool Unload(IBasicContext context)
    {
        // Empties the cache so that the next CreateApiClient starts each tenant and user with a
        // new SessionData.
        _sessions.Clear();
        return true;
    }

    /// <summary>
    /// The client for a call: needs the user's sign-in (an access token) and a tenant setting ("Name || guid" or a
    /// guid). The session's caches are kept for the tenant and the token's Xero user.
    /// </summary>
    internal (ActionResult status, XeroClient client) CreateApiClient(IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation)
    {
        // The null-conditional chain treats a null authorisation, a null OAuth part and a null or
        // empty token alike. All four return Unauthorised before the tenant setting is read.
        var access_token = client_authorisation?.OAuth?.AccessToken;
        if (string.IsNullOrEmpty(access_token))
        {
            return (new ActionResult(StatusCodes.Unauthorised, "OAuth sign-in required"), null);
        }

        // A setting that cannot be parsed yields null and is reported as Error, not Unauthorised,
        // because the sign-in itself is not in question here.
        var tenant = TenantNameAndId.ParseOrNull(connection_settings[TENANT].Value);
        if (tenant == null)
        {
            return (new ActionResult(StatusCodes.Error, "Invalid tenant name and id defined in connection settings"), null);
        }
        context.Logger.LogDebug($"Tenant Id '{tenant.Id}', Name='{tenant.Name}'");

        // The user id is needed only to build the key. Two users of one tenant, or one user on two
        // tenants, therefore get separate caches. Because the tenant is checked first, a bad
        // tenant is reported even when the token also lacks the claim.
        var key = new SessionKey(tenant.Id, XeroUserId(access_token) ?? throw new UnauthorisedException("No valid Xero User Id found"));
        // Get-or-create: the first call for a key stores an empty SessionData, and later calls
        // reuse that same object.
        if (!_sessions.TryGetValue(key, out var session_data))
        {
            session_data = new SessionData();
            _sessions.Add(key, session_data);
        }
        // A new XeroClient is built on every call; only the SessionData inside its Session is
        // shared between calls.
        return (new ActionResult(StatusCodes.Success), new XeroClient(context.Logger, new Session(client_authorisation, session_data), tenant.Id));
    }

    /// <summary>The xero_userid claim of the (JWT) access token; null when the token has none.</summary>
    private static Guid? XeroUserId(string access_token)
    {
        // ReadJwtToken only parses the token's parts and does not validate them. A string that is
        // not in JWT form throws here instead of returning null.
        var jwt = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler().ReadJwtToken(access_token);
        // The claim must be a string holding a GUID. A missing claim, a non-string value or
        // unparsable text all give null, and CreateApiClient turns that null into
        // UnauthorisedException.
        return jwt.Payload.TryGetValue("xero_userid", out var value) && value is string text && Guid.TryParse(text, out var user_id) ? user_id : null;
    }
}
