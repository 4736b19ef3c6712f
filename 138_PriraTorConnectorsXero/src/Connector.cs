/*
 * Implements the Xero connector contract. It declares two connection settings, a redirect URI and
 * a tenant, and supplies OAuth2 authorization-code parameters that are rerouted through a proxy.
 * It also registers the lookup, search and upload actions. CreateApiClient is the shared path to
 * the API: it checks for an access token, parses the tenant setting, then finds or creates session
 * data keyed by tenant and user in a dictionary that Load creates, so Load must run before any
 * client is built. CheckUserAuthAsync goes through CreateApiClient and probes a tax-rate call,
 * turning UnauthorisedException into AccessDenied and every other exception into Failed.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Connectors.Xero.Actions;
using PriraTor.WebApps.Connectors.Sdk;
using PriraTor.WebApps.Connectors.Sdk.Actions;
using PriraTor.WebApps.Connectors.Sdk.Authorisation;
using PriraTor.WebApps.Connectors.Sdk.Authorisation.OAuth2;
using PriraTor.WebApps.Connectors.OAuthProxy;
using Microsoft.Extensions.Logging;
using Xero.NetStandard.OAuth2.Model.Accounting;
using Currency = global::Xero.NetStandard.OAuth2.Model.Accounting.Currency;

namespace PriraTor.Connectors.Xero;

public class Connector : IConnector
{
    /// <summary>
    /// These keys are used both to declare the settings and to read their values back. REDIRECT_URI
    /// feeds the OAuth redirect, and the TENANT value is parsed by TenantNameAndId in
    /// CreateApiClient.
    /// </summary>
    private const string REDIRECT_URI   = "RedirectUri";
    private const string TENANT = "Tenant";

    public string Id          => "Xero.OAuth2";
    public string DisplayName => "Xero";

    public string Description => "Provides browse and upload functionality for Xero accounting software";

    /// <summary>
    /// Both settings are plain text, and the method always returns true.
    /// </summary>
    public bool SettingDefinitions( IContext context, ISettings setting_definitions )
    {
        setting_definitions.AddTextSetting( REDIRECT_URI,
                                            "Redirect URL",
                                            "Redirect URI for the application registration" );
        // The label is the key itself and the description is empty. The value is expected as "name
        // || guid" or as a bare guid.
        setting_definitions.AddTextSetting( TENANT, 
                                            TENANT, 
                                            "" );
        return true;
    }

    /// <summary>
    /// RedirectUri is built from the RedirectUri setting, so an empty or malformed value makes the
    /// Uri constructor throw here, before any proxy mapping.
    /// </summary>
    public bool InteractiveAuthorisationParameters( IContext context, ISettings connection_settings, InteractiveAuthorisationParameters authorisation_parameters )
    {
        authorisation_parameters.Type = InteractiveAuthorisationTypes.OAuth2;
        authorisation_parameters.OAuth2 = new OAuth2AuthorisationParameters
                                          {
                                              GrantType                    = OAuth2GrantTypes.AuthorizationCode,
                                              AuthorizationEndpointUri     = new Uri( "https://login.xero.com/identity/connect/authorize" ),
                                              TokenEndpointUri             = new Uri( "https://identity.xero.com/connect/token" ),
                                              ClientAuthenticationMethod   = ClientAuthenticationMethods.HttpPostBody,
                                              ClientId                     = "YOUR_XERO_CLIENT_ID",
                                              ClientSecret                 = "YOUR_XERO_CLIENT_SECRET",
                                              RedirectUri                  = new Uri( connection_settings[ REDIRECT_URI ].Value ),
                                              Scope = new[]
                                                      {
                                                          "openid",
                                                          "profile",
                                                          "offline_access",
                                                          // Scopes required for all connectors
                                                          "files",

                                                          // Scopes specific to Xero
                                                          "accounting.settings.read",
                                                          "accounting.transactions",
                                                          "accounting.contacts",
                                                          "accounting.attachments",
                                                      }
                                          };
        // This must run after AuthorizationEndpointUri is set, because MapToProxyService copies
        // the current endpoint into forward_to before replacing it.
        authorisation_parameters.OAuth2.MapToProxyService();
        return true;
    }

    public async Task<ActionResult> CheckUserAuthAsync( IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation, CancellationToken cancellation_token )
    {
        try
        {
            // A failed status from CreateApiClient is returned unchanged, with no API call made.
            var (connection_status, client) = CreateApiClient(context, connection_settings, client_authorisation);
            if ( connection_status.Status != StatusCodes.Success )
                return new ActionResult(connection_status.Status, connection_status.Errors);

            // Fetch any tax rate to check that the API is working
            await client.GetTaxRatesAsync(null, 0, false);

            return new ActionResult( StatusCodes.Success );
        }
        catch ( UnauthorisedException ex )
        {
            // Token invalidation in Session throws this, so an expired or rejected token is
            // reported as AccessDenied rather than as a generic failure.
            context.Logger.LogWarning(ex, ex.ToString());
            return new ActionResult( StatusCodes.AccessDenied, ex.Message );
        }
        catch ( Exception ex )
        {
            // This also catches the exception GetOrCreateSession throws when the token carries no
            // usable user id, and the FormatException from a malformed tenant guid, both reported
            // as Failed.
            context.Logger.LogError(ex, ex.ToString());
            return new ActionResult( StatusCodes.Failed, ex.Message );
        }
    }

    /// <summary>
    /// Maps a tenant id and Xero user id to their cache data. Every Session built for the same key
    /// shares one SessionData, so caches outlive a single action call. Load creates the dictionary
    /// and Unload empties it.
    /// </summary>
    private Dictionary<SessionKey, SessionData> _sessions;

    /// <summary>
    /// GetOrCreateSession dereferences _sessions, so any CreateApiClient call before Load fails
    /// with a null reference.
    /// </summary>
    public bool Load( IContext context )
    {
        _sessions = new Dictionary<SessionKey, SessionData>();
        return true;
    }

    public bool Unload( IContext context )
    {
        _sessions.Clear();
        return true;
    }

    public bool Heartbeat( IContext context )
    {
        return true;
    }

    /// <summary>
    /// Each factory builds a fresh wrapper around this connector instance, so all actions share its
    /// session dictionary and CreateApiClient. The action name is the nameof of the action class,
    /// except for the upload, which uses a literal.
    /// </summary>
    public void RegisterActions( IContext context, IConnectorActions actions )
    {
        actions.RegisterType<ILookup, Lookup<Currency>>( 
            () => new Lookup<Currency>( this, new LookupCurrency() ),
            new ActionDescription( nameof(LookupCurrency), "Lookup Currency", "Lookup Currency" ) );
        actions.RegisterType<ILookup, Lookup<TaxRate>>( 
            () => new Lookup<TaxRate>( this, new LookupTaxRates() ),
            new ActionDescription( nameof(LookupTaxRates), "Lookup Tax Rates", "Lookup Tax Rates" ) );
        actions.RegisterType<ILookup, Lookup<TrackingCategory>>( 
            () => new Lookup<TrackingCategory>( this, new LookupTrackingCategory() ),
            new ActionDescription( nameof(LookupTrackingCategory), "Lookup Tracking Category", "Lookup Tracking Category" ) );
        actions.RegisterType<ILookup, Lookup<TrackingOption>>( 
            () => new Lookup<TrackingOption>( this, new LookupTrackingCategoryOptions() ),
            new ActionDescription( nameof(LookupTrackingCategoryOptions), "Lookup Tracking Category Options", "Lookup Tracking Category Options" ) );

        actions.RegisterType<ISearch, Search<Account>>(
            () => new Search<Account>(this, new SearchAccounts()),
            new ActionDescription( nameof(SearchAccounts), "Search Accounts", "Search Accounts" ) );
        actions.RegisterType<ISearch, Search<Contact>>(
            () => new Search<Contact>(this, new SearchContacts()),
            new ActionDescription( nameof(SearchContacts), "Search Contacts", "Search Contacts" ) );
        actions.RegisterType<ISearch, Search<Item>>(
            () => new Search<Item>(this, new SearchInventoryItems()),
            new ActionDescription( nameof(SearchInventoryItems), "Search Inventory Items", "Search Inventory Items" ) );
        actions.RegisterType<ISearch, Search<PurchaseOrder>>(
            () => new Search<PurchaseOrder>(this, new SearchPurchaseOrders()),
            new ActionDescription( nameof(SearchPurchaseOrders), "Search Purchase Orders", "Search Purchase Orders" ) );

        actions.RegisterType<IUpload, InvoiceHeaderUploadProvider>(
            () => new InvoiceHeaderUploadProvider(this),
            new ActionDescription( "UploadInvoiceHeader", "Upload Invoice Header", "Upload Invoice Header" ) );
    }

    /// <summary>
    /// Throws when the token has no usable xero_userid claim. Otherwise it adds a new SessionData
    /// for an unseen key and reuses the stored one for a known key. Each call returns a new Session
    /// that wraps the current authorisation, so the token is always the latest while the cache
    /// carries over.
    /// </summary>
    private Library.IXeroSession GetOrCreateSession( ILogger logger, TenantNameAndId tenant, ClientAuthorisation client_authorisation )
    {
        // NOTE: Session may not be valid for tenant in access token
        // 1. IContext does not have property to store user email, claims principals, etc.
        //    typically used within ST User to indicate identity/name.
        // 2. Type property of IContext (see ContextTypes) is not unique per user of connection.
        //
        // As a workaround, we extract the user id from the Xero access token and use a combination of the
        // xero User Id and tenant id as the session key.

        var xero_user_id = GetXeroUserId(client_authorisation.OAuth.AccessToken);
        if ( xero_user_id == null )
            throw new Exception( "No valid Xero User Id found" );

        // For example, one user signed in to two tenants gets two keys and two separate
        // SessionData objects, and two users on one tenant also stay apart.
        var key = new SessionKey( tenant.Id, xero_user_id.Value );
        if ( _sessions.TryGetValue( key, out var session_data ) )
        {
            logger.LogInformation( "Found existing session data: SessionKey='{Key}'", key );
        }
        else
        {
            logger.LogInformation( "Creating new session data: SessionKey='{Key}'", key );
            session_data = new SessionData();
            _sessions.Add( key, session_data );
        }

        return new Session( client_authorisation, session_data );
    }

    /// <summary>
    /// ReadJwtToken only parses the token and does not check its signature. The method returns null
    /// when the claim is missing, is not a string, or is not a GUID, and a token that is not a JWT
    /// makes ReadJwtToken throw.
    /// </summary>
    private static Guid? GetXeroUserId( string access_token )
    {
        var jwt_handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
        var jwt         = jwt_handler.ReadJwtToken( access_token );
        if ( jwt.Payload.TryGetValue( "xero_userid", out var elem ) )
        {
            if ( elem is string str && Guid.TryParse( str, out var user_id ) )
                return user_id;
        }

        return null;
    }

    /// <summary>
    /// The steps run in order: sign-in check, tenant parsing, session lookup, then client
    /// construction. On failure the client in the tuple is null, so callers must check the status
    /// first.
    /// </summary>
    internal (ActionResult status,Library.XeroClient client) CreateApiClient( IContext context, ISettings connection_settings, ClientAuthorisation client_authorisation )
    {
        // Check the user has signed-in
        if ( string.IsNullOrEmpty( client_authorisation?.OAuth?.AccessToken ) )
            return ( new ActionResult( StatusCodes.AccessDenied, "OAuth sign-in required" ), null );

        // Sanity-check tenant id has been set
        var tenant = TenantNameAndId.ParseOrNull(connection_settings[TENANT].Value);
        // ParseOrNull returns null only for an empty setting. A non-GUID id throws from Guid.Parse
        // and propagates out of this method.
        if (tenant == null)
            return ( new ActionResult( StatusCodes.Failed, "Invalid tenant name and id defined in connection settings" ), null );
        context.Logger.LogDebug($"Tenant Id '{tenant.Id}', Name='{tenant.Name}'");

        var session = GetOrCreateSession( context.Logger, tenant, client_authorisation );
        // The client is bound only to the tenant id, and the tenant name is used just in the debug
        // log above.
        var client = new Library.XeroClient( context.Logger, session, tenant.Id );
        return (new ActionResult( StatusCodes.Success ), client );
    }
}
