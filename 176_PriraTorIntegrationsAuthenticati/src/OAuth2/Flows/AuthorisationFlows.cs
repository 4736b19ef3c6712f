// The grant flows that OAuth2AuthorisationFlowFactory creates (missing from the shipped part). The token-endpoint
// flows (client credentials, password, token exchange) are joined from the web app's copy
// (039_PriraTorWebAppsConnectorsAuthent/src/OAuth2/Flows); the interactive flows (authorization code, implicit) and the
// sign-in members of this part's IOAuth2AuthorisationFlow are written from RFC 6749: the authorization URI carries the
// client id, redirect URI, scope and state; the callback's state must match; the code is exchanged at the token endpoint
// (authorization code) or the token is read from the callback's fragment (implicit).
using System.Collections.Specialized;
using Microsoft.Extensions.Logging;

namespace PriraTor.Integrations.Authentication.OAuth2.Flows;

/// <summary>
/// Shared token logic for the grant flows. AcquireTokenAsync asks the subclass's AddGrant for the
/// grant fields and adds the scope. SendAsync merges the configured extra parameters, lets the
/// authenticator add client credentials and posts the body through the token endpoint client.
/// Interactive flows also build the sign-in URI with BuildAuthorizationUri and parse the redirect
/// with ReadCallback.
/// </summary>
public abstract class AuthorisationFlowBase : IOAuth2AuthorisationFlow
{
    /// <summary>
    /// Null for a flow with no token endpoint; SendAsync then throws NotSupportedException.
    /// </summary>
    private readonly IOAuth2TokenEndpointClient? _client;
    private readonly ITokenClientAuthenticator? _authenticator;
    protected readonly ILogger Logger;
    protected readonly OAuth2AuthenticationOptions Options;

    protected AuthorisationFlowBase(ILogger logger, IOAuth2TokenEndpointClient? client, ITokenClientAuthenticator? authenticator, OAuth2AuthenticationOptions options)
    {
        Logger = logger;
        _client = client;
        _authenticator = authenticator;
        Options = options;
    }

    public virtual bool RequiresUserInteraction => false;

    /// <summary>
    /// ReadCallback reads the query string by default; a flow that overrides this to Fragment is
    /// parsed from the part after '#'.
    /// </summary>
    public virtual OAuth2CallbackParameterSource CallbackParameterSource => OAuth2CallbackParameterSource.QueryString;

    public abstract bool SupportsRefresh { get; }

    public virtual Uri GetAuthorizationUri(string redirect_uri, string state) =>
        throw new NotSupportedException($"{GetType().Name} needs no user sign-in");

    /// <summary>Adds the grant's fields to the token request body.</summary>
    protected abstract void AddGrant(Dictionary<string, string> body, AcquireTokenContext context);

    public virtual Task<TokenResult> AcquireTokenAsync(AcquireTokenContext context, CancellationToken cancellation_token)
    {
        var body = new Dictionary<string, string>();
        AddGrant(body, context);
        // Space-separated, e.g. [read, write] gives "read write", and a null or empty list adds no
        // scope field. It is set after AddGrant, so it replaces any scope the grant wrote.
        if (Options.Scope is { Count: > 0 })
            body["scope"] = string.Join(" ", Options.Scope);
        return SendAsync(body);
    }

    public Task<TokenResult> RefreshTokenAsync(OAuthToken token, CancellationToken cancellation_token)
    {
        // Checked before any request, so a flow without refresh never reaches the endpoint.
        if (!SupportsRefresh)
            throw new NotSupportedException($"{GetType().Name} does not support refresh");

        // Carries only the grant type and the stored refresh token, with no scope, though
        // SendAsync still adds the extra parameters and client authentication.
        return SendAsync(new Dictionary<string, string>
        {
            ["grant_type"] = "refresh_token",
            ["refresh_token"] = token.RefreshToken
        });
    }

    protected async Task<TokenResult> SendAsync(Dictionary<string, string> body)
    {
        if (_client == null || _authenticator == null)
            throw new NotSupportedException($"{GetType().Name} has no token endpoint");

        // Extra parameters overwrite fields of the same name, grant_type included.
        if (Options.TokenEndpointAdditionalParameters != null)
        {
            foreach (var parameter in Options.TokenEndpointAdditionalParameters)
                body[parameter.Key] = parameter.Value;
        }

        // The authenticator sees the body last, after the grant, the scope and the extras.
        _authenticator.AddAuthentication(body);
        var response = await _client.FetchTokenAsync(body).ConfigureAwait(false);
        return TokenResult.FromResponse(response);
    }

    /// <summary>
    /// The authorization endpoint with the client id, redirect URI, scope, state and any additional parameters.
    /// </summary>
    protected Uri BuildAuthorizationUri(string response_type, string redirect_uri, string state)
    {
        if (Options.AuthorizationEndpointUri == null)
            throw new InvalidOperationException("No authorization endpoint is configured");

        // Configured extra parameters are appended rather than merged, so a name repeated there
        // appears twice in the query.
        var parameters = new List<KeyValuePair<string, string>>
        {
            new("response_type", response_type),
            new("client_id", Options.ClientId),
            new("redirect_uri", redirect_uri),
            new("state", state),
        };
        if (Options.Scope is { Count: > 0 })
            parameters.Add(new("scope", string.Join(" ", Options.Scope)));
        if (Options.AuthorizationEndpointAdditionalParameters != null)
            parameters.AddRange(Options.AuthorizationEndpointAdditionalParameters);

        // Names and values are percent-escaped and a null value becomes empty, e.g. scope "read
        // write" becomes scope=read%20write.
        var query = string.Join("&", parameters.Select(p => $"{Uri.EscapeDataString(p.Key)}={Uri.EscapeDataString(p.Value ?? string.Empty)}"));
        var builder = new UriBuilder(Options.AuthorizationEndpointUri);
        // An endpoint that already has a query keeps it: "?tenant=a" turns into
        // "tenant=a&response_type=code&...", with the leading '?' stripped first.
        builder.Query = string.IsNullOrEmpty(builder.Query) ? query : builder.Query.TrimStart('?') + "&" + query;
        return builder.Uri;
    }

    /// <summary>
    /// The callback's parameters (from its query or its fragment); an error answer or a state that does not match
    /// the one sent throws.
    /// </summary>
    protected NameValueCollection ReadCallback(AcquireTokenContext context)
    {
        if (context.CallbackUri == null)
            throw new InvalidOperationException("No sign-in callback was received");

        var text = CallbackParameterSource == OAuth2CallbackParameterSource.Fragment
            ? context.CallbackUri.Fragment.TrimStart('#')
            : context.CallbackUri.Query.TrimStart('?');
        var parameters = new NameValueCollection();
        // Each pair is split at its first '=' only, so a value may contain '='. A '+' becomes a
        // space before unescaping, so "a+b" reads as "a b" while "a%2Bb" reads as "a+b". A pair
        // without '=' gets an empty value, and a repeated name keeps its last value.
        foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = pair.Split('=', 2);
            parameters[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
        }

        // Compared ordinally for every callback, error answers included. A missing state fails
        // against any non-null expected value and is reported as an empty string.
        if (!string.Equals(parameters["state"], context.ExpectedState, StringComparison.Ordinal))
            throw new InvalidOAuthStateException(parameters["state"] ?? string.Empty, context.ExpectedState);

        return parameters;
    }
}

/// <summary>
/// Sign-in asks for response_type code. The inherited AcquireTokenAsync then calls AddGrant, which
/// reads the callback and swaps the code for tokens.
/// </summary>
public class AuthorizationCodeFlow(ILogger logger, IOAuth2TokenEndpointClient client, ITokenClientAuthenticator authenticator, OAuth2AuthenticationOptions options)
    : AuthorisationFlowBase(logger, client, authenticator, options)
{
    public override bool RequiresUserInteraction => true;

    public override bool SupportsRefresh => true;

    public override Uri GetAuthorizationUri(string redirect_uri, string state) => BuildAuthorizationUri("code", redirect_uri, state);

    protected override void AddGrant(Dictionary<string, string> body, AcquireTokenContext context)
    {
        var callback = ReadCallback(context);
        var code = callback["code"];
        // Without a code, the message carries the callback's error and error_description; Trim
        // drops the trailing blanks when those are absent.
        if (string.IsNullOrEmpty(code))
            throw new InvalidOperationException($"The sign-in returned no code: {callback["error"]} {callback["error_description"]}".Trim());

        body["grant_type"] = "authorization_code";
        body["code"] = code;
        // A configured AccessTokenRequestRedirectUri takes precedence over the redirect URI held
        // in the context.
        body["redirect_uri"] = Options.AccessTokenRequestRedirectUri?.ToString() ?? context.RedirectUri;
    }
}

/// <summary>
/// No token endpoint client is given because the token arrives in the redirect; RefreshTokenAsync
/// throws because SupportsRefresh is false.
/// </summary>
public class ImplicitAuthorizationFlow(ILogger logger, OAuth2AuthenticationOptions options)
    : AuthorisationFlowBase(logger, null, null, options)
{
    public override bool RequiresUserInteraction => true;

    public override OAuth2CallbackParameterSource CallbackParameterSource => OAuth2CallbackParameterSource.Fragment;

    // An implicit grant returns no refresh token (RFC 6749 4.2.2).
    public override bool SupportsRefresh => false;

    public override Uri GetAuthorizationUri(string redirect_uri, string state) => BuildAuthorizationUri("token", redirect_uri, state);

    /// <summary>
    /// Never reached by the overridden AcquireTokenAsync below.
    /// </summary>
    protected override void AddGrant(Dictionary<string, string> body, AcquireTokenContext context) =>
        throw new NotSupportedException("The implicit flow has no token request");

    /// <summary>
    /// The token comes in the callback's fragment; it is read as a token endpoint answer.
    /// </summary>
    public override Task<TokenResult> AcquireTokenAsync(AcquireTokenContext context, CancellationToken cancellation_token)
    {
        var callback = ReadCallback(context);
        var content = new Newtonsoft.Json.Linq.JObject();
        // Every callback parameter except state becomes a JSON property.
        foreach (var key in callback.AllKeys.Where(k => k != null && k != "state"))
        {
            var value = callback[key] ?? string.Empty;
            // expires_in becomes a number when it parses as an int, e.g. "3600" gives 3600;
            // anything else stays text.
            content[key!] = key == "expires_in" && int.TryParse(value, out var seconds) ? seconds : value;
        }

        // An error parameter makes the built answer a 400 and its absence a 200, so the answer
        // goes through the same TokenResult.FromResponse as an endpoint reply.
        var status = content.ContainsKey("error") ? System.Net.HttpStatusCode.BadRequest : System.Net.HttpStatusCode.OK;
        return Task.FromResult(TokenResult.FromResponse(new TokenEndpointResponse { Date = DateTimeOffset.UtcNow, StatusCode = status, Content = content }));
    }
}

public class ClientCredentialsFlow(ILogger logger, IOAuth2TokenEndpointClient client, ITokenClientAuthenticator authenticator, OAuth2AuthenticationOptions options)
    : AuthorisationFlowBase(logger, client, authenticator, options)
{
    // A client-credentials token is simply acquired again (RFC 6749 4.4.3: no refresh token).
    public override bool SupportsRefresh => false;

    /// <summary>
    /// Only the grant type is set here; the scope and client authentication come from the base
    /// class.
    /// </summary>
    protected override void AddGrant(Dictionary<string, string> body, AcquireTokenContext context) => body["grant_type"] = "client_credentials";
}

public class PasswordCredentialsFlow(ILogger logger, IOAuth2TokenEndpointClient client, ITokenClientAuthenticator authenticator, OAuth2AuthenticationOptions options)
    : AuthorisationFlowBase(logger, client, authenticator, options)
{
    public override bool SupportsRefresh => true;

    protected override void AddGrant(Dictionary<string, string> body, AcquireTokenContext context)
    {
        body["grant_type"] = "password";
        // Credentials come from the options, never from the context.
        body["username"] = Options.Username;
        body["password"] = Options.Password;
    }
}

public class TokenExchangeFlow(ILogger logger, IOAuth2TokenEndpointClient client, ITokenClientAuthenticator authenticator, OAuth2AuthenticationOptions options)
    : AuthorisationFlowBase(logger, client, authenticator, options)
{
    public override bool SupportsRefresh => true;

    protected override void AddGrant(Dictionary<string, string> body, AcquireTokenContext context)
    {
        body["grant_type"] = "urn:ietf:params:oauth:grant-type:token-exchange";
        // The subject token is Options.Subject, always sent with the access-token type.
        body["subject_token"] = Options.Subject;
        body["subject_token_type"] = "urn:ietf:params:oauth:token-type:access_token";
    }
}
