/*
 * OAuth 2.0 settings, serialized with discriminator 2. It records the grant type, how the client
 * authenticates to the token endpoint, the authorization and token endpoints, user and client
 * credentials, a redirect path and a scope. Enum settings use SetValueProperty and strings use
 * SetProperty. The constructor fixes AuthenticationType to OAuth20.
 */
namespace PriraTor.RestSync.Api.Models;

public class OAuthAuthenticationModel : AuthenticationModel
{
    private OAuthGrantTypes _grantType;
    private OAuthClientAuthenticationTypes _oauthClientAuthenticationType;
    private string? _authorizationEndpoint;
    private string? _tokenEndpoint;
    private string? _username;
    private string? _password;
    private string? _clientId;
    private string? _clientSecret;
    private string? _redirectPath;
    private string? _scope;
    
    public OAuthAuthenticationModel()
    {
        AuthenticationType = AuthenticationTypes.OAuth20;
    }
    
    /// <summary>
    /// Defaults to AuthorizationCode, the enum's 0 value, until it is set.
    /// </summary>
    public OAuthGrantTypes GrantType
    {
        get => _grantType;
        set => SetValueProperty(ref _grantType, value);
    }

    /// <summary>
    /// Defaults to BasicAuthorizationHeader (0): client credentials go in a Basic Authorization
    /// header rather than in the request body.
    /// </summary>
    public OAuthClientAuthenticationTypes OAuthClientAuthenticationType
    {
        get => _oauthClientAuthenticationType;
        set => SetValueProperty(ref _oauthClientAuthenticationType, value);
    }

    public string? AuthorizationEndpoint
    {
        get => _authorizationEndpoint;
        set => SetProperty(ref _authorizationEndpoint, value);
    }

    public string? TokenEndpoint
    {
        get => _tokenEndpoint;
        set => SetProperty(ref _tokenEndpoint, value);
    }

    public string? Username
    {
        get => _username;
        set => SetProperty(ref _username, value);
    }
    
    public string? Password
    {
        get => _password;
        set => SetProperty(ref _password, value);
    }

    public string? ClientId
    {
        get => _clientId;
        set => SetProperty(ref _clientId, value);
    }
    
    /// <summary>
    /// Held as a plain string, as are Password and the other credentials.
    /// </summary>
    public string? ClientSecret
    {
        get => _clientSecret;
        set => SetProperty(ref _clientSecret, value);
    }

    public string? RedirectPath
    {
        get => _redirectPath;
        set => SetProperty(ref _redirectPath, value);
    }
    
    public string? Scope
    {
        get => _scope;
        set => SetProperty(ref _scope, value);
    }
}
