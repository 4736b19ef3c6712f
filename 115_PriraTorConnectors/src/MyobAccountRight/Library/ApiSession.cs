/*
 * Wraps access to the MYOB AccountRight SDK for one set of connection options. The constructor
 * builds an SDK configuration for either the cloud server or a local server, and every SDK service
 * this class creates shares it. When a cloud connection has an OAuth handler, services also
 * receive an OAuthKeyService, which asks the handler for a fresh access token each time the SDK
 * reads it. The company file list and the per-file CacheManagers live in a SessionData object that
 * can be shared across sessions, so one session's ClearCaches or token failure empties them for
 * every session using it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PriraTor.Connectors.MyobAccountRight.Authentication;
using PriraTor.Connectors.Shared.Core.Cache;
using Microsoft.Extensions.Logging;
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Contracts.Version2.Banking;
using MYOB.AccountRight.SDK.Contracts.Version2.Contact;
using MYOB.AccountRight.SDK.Contracts.Version2.Inventory;
using MYOB.AccountRight.SDK.Contracts.Version2.Purchase;
using MYOB.AccountRight.SDK.Contracts.Version2.Sale;
using MYOB.AccountRight.SDK.Services;
using MYOB.AccountRight.SDK.Services.ContactServices;

namespace PriraTor.Connectors.MyobAccountRight.Library;

internal class ApiSession
{
    private readonly ILogger                  _logger;
    private readonly ConnectionOptions        _connectionOptions;
    private readonly ApiConfiguration         _configuration;
    private readonly IOAuthAuthenticationHandler _oauthAuthenticationHandler;  // Null when using basic password authentication.
    private readonly SessionData              _sessionData;                 // Intentionally cached between ApiSession objects.

    public ApiSession(ILogger context, ConnectionOptions connection_options, SessionData session_data, IOAuthAuthenticationHandler oauth_authentication_handler = null)
    {
        _logger = context;
        _sessionData = session_data;
        _connectionOptions = connection_options;
        // Built once per session, so changing connection settings means creating a new ApiSession.
        _configuration = CreateApiConfiguration( connection_options );
        _oauthAuthenticationHandler = oauth_authentication_handler;
    }

    public bool IsCloudServer => _connectionOptions.IsCloudServer;


    private static ApiConfiguration CreateApiConfiguration( ConnectionOptions connection_options )
    {
        // The cloud branch passes the developer key, secret and redirect URI with SSL validation
        // on. The local branch uses only ServiceUrl and ignores the developer credentials.
        if ( connection_options.IsCloudServer )
        {
            return new ApiConfiguration( connection_options.DeveloperKey,
                                         connection_options.DeveloperSecret,
                                         connection_options.RedirectUri,
                                         "https://api.myob.com/accountright",
                                         validateSsl: true );
        }
        else
        {
            // Connecting to AccountRight Live
            return new ApiConfiguration( connection_options.ServiceUrl );
        }
    }

    public IEnumerable<CompanyFile> GetCompanyFiles()
    {
        // A null cache means the list was never fetched or was dropped by ClearCaches. Otherwise
        // the stored list is returned without a server call, including to other sessions sharing
        // this SessionData.
        if ( _sessionData.CompanyFilesCache == null )
        {
            _logger.LogInformation( "Getting company files" );
            var service = new CompanyFileService( _configuration, oAuthKeyService: GetOAuthKeyService() );
            _sessionData.CompanyFilesCache = service.GetRange();
        }
        else
        {
            _logger.LogInformation( "Using cached company files" );
        }

        return _sessionData.CompanyFilesCache;
    }


    public CompanyFile GetCompanyFile( CompanySelector selector )
    {
        // The first match wins. A non-empty selector Id switches the search to Id only and ignores
        // Name, even if the Id matches nothing. For example, with Id empty and Name "demo", a file
        // named "DEMO" matches under current-culture case-insensitive comparison.
        foreach ( var company_file in GetCompanyFiles() )
        {
            if ( selector.Id != Guid.Empty )
            {
                // Preference for searching by Id, if specified.
                if ( company_file.Id.Equals( selector.Id ) )
                {
                    _logger.LogInformation( $"Found company file with id '{selector.Id}', Name = {company_file.Name}" );

                    return company_file;
                }
            }
            else
            {
                // A null selector Name matches no file, so the search ends in the not-found
                // exception.
                if ( company_file.Name.Equals( selector.Name, StringComparison.CurrentCultureIgnoreCase ) )
                {
                    _logger.LogInformation( $"Found company file with name '{selector.Name}', Id = {company_file.Id}" );

                    return company_file;
                }
            }
        }

        // Not found
        if ( selector.Id != Guid.Empty )
        {
            throw new CompanyFileNotFoundException( selector.Id.ToString() );
        }
        else
        {
            throw new CompanyFileNotFoundException( selector.Name );
        }
    }


    public VersionInfo GetApiInfo()
    {
        // Each call builds a new service and queries the server; the result is not cached.
        var service = new VersionInfoService( _configuration, oAuthKeyService: GetOAuthKeyService() );
        VersionInfo info = service.Get();
        return info;
    }


    public ServiceType CreateService<ServiceType>()
    {
        _logger.LogDebug( "Creating service of type " + typeof( ServiceType ).Name );
        // ServiceType must have a public constructor that accepts these three arguments, or
        // Activator throws at run time.
        ServiceType service = (ServiceType)Activator.CreateInstance( typeof( ServiceType ), _configuration, null, GetOAuthKeyService() );

        return service;
    }


    public CacheManager GetClientCache( CompanyFile company_file, ICompanyFileCredentials credentials )
    {
        // Null credentials become empty strings, so each company file and credential pair gets its
        // own cache. For example, Id g, Username "u" and a null Password give the key "g|u|",
        // which is then Base64-encoded from its UTF-8 bytes.
        var cache_elements = new object[] { company_file.Id, credentials.Username ?? string.Empty, credentials.Password ?? string.Empty };
        const string joiner = "|";
        var cache_key = string.Join( joiner, cache_elements );

        var cache_key_base64 = Convert.ToBase64String( Encoding.UTF8.GetBytes( cache_key ) );

        // The first request for a key creates its CacheManager, and later requests return that
        // same instance.
        if ( false == _sessionData.ClientCache.ContainsKey( cache_key_base64 ) )
        {
            _logger.LogInformation( "Adding client cache for company file " + company_file.Id );
            _sessionData.ClientCache.Add( cache_key_base64, new CacheManager() );
        }
        _logger.LogDebug( "Getting client cache for company file " + company_file.Id );

        return _sessionData.ClientCache[cache_key_base64];
    }


    /// <summary>
    /// Call this if a server error occurs suspected to be related to cached entities.
    /// If error continues or is not related to cached entities then clear manually
    /// </summary>
    public void ClearCaches()
    {
        // After this, the next GetCompanyFiles call refetches from the server, and GetClientCache
        // creates new empty caches.
        _sessionData.ClientCache.Clear();
        _sessionData.CompanyFilesCache = null;
    }

    private OAuthTokens GetOAuthTokenResponse()
    {
        try
        {
            // Blocks synchronously on the async handler. Execution only reaches here through
            // OAuthKeyService, which GetOAuthKeyService creates only when the handler is non-null.
            var access_token = _oauthAuthenticationHandler.GetAccessTokenAsync().GetAwaiter().GetResult();
            return new OAuthTokens
            {
                TokenType = "Bearer", // AccessTokenFormat
                AccessToken = access_token,

                // MYOB.AccountRight.SDK uses OAuth1.0 in a way that is not compatible with ExpandToken yet.
                // To prevent any SDK side initiated OAuth1.0 refresh, we set the expiry far into the future.
                // Refresh is the responsibility of IOAuthAuthenticationHandler.
                RefreshToken = null,
                ExpiresIn = int.MaxValue,
                ReceivedTime = DateTime.Now,
                Scope = AccountRightConstants.SCOPE
            };
        }
        catch
        {
            // Any token failure resets the handler and all caches so the next attempt starts
            // clean. The bare throw then rethrows the original exception with its stack trace.
            Invalidate();
            ClearCaches();
            throw;
        }
    }


    public void Invalidate()
    {
        try
        {
            // Sessions without an OAuth handler skip this step.
            if ( _oauthAuthenticationHandler != null )
            {
                // invalidate any credentials cached.
                _logger.LogInformation( "Invalidating OAuth session" );
                _oauthAuthenticationHandler.InvalidateAsync().GetAwaiter().GetResult();
            }
        }
        catch (Exception x)
        {
            // Swallowing errors here stops a failed invalidation from replacing the original
            // exception when this runs inside the catch in GetOAuthTokenResponse.
            _logger.LogWarning( x, x.ToString() );
            // ignore all errors.
        }
    }

    public IOAuthKeyService GetOAuthKeyService()
    {
        // If we are connecting to the cloud server we must use OAuth.
        if ( _connectionOptions.IsCloudServer && _oauthAuthenticationHandler != null )
        {
            return new OAuthKeyService( this );
        }
        else { return null; }
    }

    /// <summary>
    /// The SDK reads tokens through this class. Reads always go back to the session, and the setter
    /// throws so the SDK cannot replace the tokens.
    /// </summary>
    class OAuthKeyService : IOAuthKeyService
    {
        private readonly ApiSession _session;

        public OAuthKeyService( ApiSession session )
        {
            _session = session ?? throw new ArgumentNullException( nameof( session ) );
        }

        public OAuthTokens OAuthResponse
        {
            // Each read calls the handler again rather than reusing an earlier token object.
            get { return _session.GetOAuthTokenResponse(); }
            set { throw new NotSupportedException( "OAuth token cannot be modified" ); }
        }
    }
}
