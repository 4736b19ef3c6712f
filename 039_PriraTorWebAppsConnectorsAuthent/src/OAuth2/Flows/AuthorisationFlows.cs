// Missing from the shipped part: the grant flows that OAuth2AuthorisationFlowFactory creates. Each builds the
// token request body of its grant (RFC 6749, RFC 8693 for token exchange), lets the client authenticator add
// the client's credentials, and posts it through the token endpoint client.
namespace PriraTor.WebApps.Connectors.Authentication.OAuth2.Flows;

/// <summary>
/// Both token calls end in SendAsync, which adds the configured extra parameters and then the
/// client authentication before posting the body. Every step writes through the dictionary indexer,
/// so later steps win on a shared key: an extra parameter replaces a grant or scope entry of the
/// same name, and the authenticator's entries replace both.
/// </summary>
public abstract class AuthorisationFlowBase : IOAuth2AuthorisationFlow
{
    private readonly IOAuth2TokenEndpointClient _client;
    private readonly ITokenClientAuthenticator _authenticator;
    protected readonly OAuth2AuthenticationOptions Options;

    protected AuthorisationFlowBase(IOAuth2TokenEndpointClient client, ITokenClientAuthenticator authenticator, OAuth2AuthenticationOptions options)
    {
        _client = client;
        _authenticator = authenticator;
        Options = options;
    }

    public abstract bool SupportsRefresh { get; }

    /// <summary>
    /// Each subclass writes its grant_type and the grant's own fields into the empty body that
    /// AcquireTokenAsync hands it, before scope is added.
    /// </summary>
    protected abstract void AddGrant(Dictionary<string, string> body);

    public Task<TokenResult> AcquireTokenAsync(CancellationToken cancellationToken)
    {
        var body = new Dictionary<string, string>();
        AddGrant(body);
        // Scope is sent only when the list has at least one entry, joined with single spaces: a
        // list of read and write gives "read write", and a null or empty list leaves the key out.
        if (Options.Scope is { Count: > 0 })
            body["scope"] = string.Join(" ", Options.Scope);
        return SendAsync(body);
    }

    /// <summary>
    /// The refresh body skips AddGrant and carries no scope, so it is the same for every flow that
    /// allows refresh, apart from the extra parameters and authentication that SendAsync adds.
    /// </summary>
    public Task<TokenResult> RefreshTokenAsync(OAuthToken token, CancellationToken cancellationToken)
    {
        if (!SupportsRefresh)
            throw new NotSupportedException($"{GetType().Name} does not support refresh");

        return SendAsync(new Dictionary<string, string>
        {
            ["grant_type"] = "refresh_token",
            ["refresh_token"] = token.RefreshToken
        });
    }

    private async Task<TokenResult> SendAsync(Dictionary<string, string> body)
    {
        if (Options.TokenEndpointAdditionalParameters != null)
        {
            foreach (var parameter in Options.TokenEndpointAdditionalParameters)
                body[parameter.Key] = parameter.Value;
        }

        _authenticator.AddAuthentication(body);
        var response = await _client.FetchTokenAsync(body).ConfigureAwait(false);
        return TokenResult.FromResponse(response);
    }
}

public class ClientCredentialsFlow(IOAuth2TokenEndpointClient client, ITokenClientAuthenticator authenticator, OAuth2AuthenticationOptions options)
    : AuthorisationFlowBase(client, authenticator, options)
{
    // A client-credentials token is simply acquired again (RFC 6749 4.4.3: no refresh token).
    public override bool SupportsRefresh => false;

    protected override void AddGrant(Dictionary<string, string> body) => body["grant_type"] = "client_credentials";
}

public class PasswordCredentialsFlow(IOAuth2TokenEndpointClient client, ITokenClientAuthenticator authenticator, OAuth2AuthenticationOptions options)
    : AuthorisationFlowBase(client, authenticator, options)
{
    /// <summary>
    /// A refresh posts only the refresh token from the earlier response, not the username and
    /// password again.
    /// </summary>
    public override bool SupportsRefresh => true;

    protected override void AddGrant(Dictionary<string, string> body)
    {
        body["grant_type"] = "password";
        body["username"] = Options.Username;
        body["password"] = Options.Password;
    }
}

public class TokenExchangeFlow(IOAuth2TokenEndpointClient client, ITokenClientAuthenticator authenticator, OAuth2AuthenticationOptions options)
    : AuthorisationFlowBase(client, authenticator, options)
{
    public override bool SupportsRefresh => true;

    protected override void AddGrant(Dictionary<string, string> body)
    {
        body["grant_type"] = "urn:ietf:params:oauth:grant-type:token-exchange";
        body["subject_token"] = Options.Subject;
        // The subject is always declared as an access token, whatever kind of token
        // Options.Subject holds.
        body["subject_token_type"] = "urn:ietf:params:oauth:token-type:access_token";
    }
}
