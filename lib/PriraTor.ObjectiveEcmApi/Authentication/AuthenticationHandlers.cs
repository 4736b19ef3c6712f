// The ECM API client's authentication: each handler puts its Authorization header on a request (written from 156's callers).
using System.Net.Http.Headers;
using System.Text;

namespace PriraTor.ObjectiveEcmApi.Authentication;

/// <summary>Sets a request's credentials; a 401 lets an invalidatable handler drop its token and try once more.</summary>
public abstract class AuthenticationHandler
{
    public abstract Task ApplyAsync(HttpRequestMessage request, CancellationToken cancellation_token);

    /// <summary>True when a fresh credential may be had after the server refused this one.</summary>
    public virtual Task<bool> InvalidateAsync(CancellationToken cancellation_token) => Task.FromResult(false);
}

public class BasicAuthenticationHandler : AuthenticationHandler
{
    public string Username { get; set; }
    public string Password { get; set; }

    public override Task ApplyAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var raw = Encoding.UTF8.GetBytes($"{Username}:{Password}");
        request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(raw));
        return Task.CompletedTask;
    }
}

/// <summary>A source of OAuth access tokens.</summary>
public interface IOAuthAuthenticationHandler
{
    bool CanBeInvalidated { get; }
    Task<string> GetAccessTokenAsync(CancellationToken cancellation_token);
    Task InvalidateAsync(CancellationToken cancellation_token);
}

public class OAuthAuthenticationHandler : AuthenticationHandler
{
    private readonly IOAuthAuthenticationHandler _tokens;

    public OAuthAuthenticationHandler(IOAuthAuthenticationHandler tokens)
    {
        _tokens = tokens;
    }

    public override async Task ApplyAsync(HttpRequestMessage request, CancellationToken cancellation_token)
    {
        var token = await _tokens.GetAccessTokenAsync(cancellation_token).ConfigureAwait(false);

        if (!string.IsNullOrEmpty(token))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }
    }

    public override async Task<bool> InvalidateAsync(CancellationToken cancellation_token)
    {
        if (!_tokens.CanBeInvalidated)
        {
            return false;
        }

        await _tokens.InvalidateAsync(cancellation_token).ConfigureAwait(false);
        return true;
    }
}

/// <summary>The server's OpenID Connect endpoints.</summary>
public class OAuthEndpoints
{
    public Uri AuthEndpoint { get; set; }
    public Uri TokenEndpoint { get; set; }
}

/// <summary>Reads the server's OpenID Connect discovery document (.well-known/openid-configuration).</summary>
public class QueryOAuthEndpoints : IDisposable
{
    private readonly HttpClient _client;
    private readonly Uri _serverUrl;

    public QueryOAuthEndpoints(Microsoft.Extensions.Logging.ILogger logger, HttpMessageHandler handler, Uri server_url)
    {
        _client = new HttpClient(handler, false);
        _serverUrl = server_url;
    }

    public async Task<OAuthEndpoints> Query(CancellationToken cancellation_token = default)
    {
        var url = new Uri(EcmHttpClient.WithSlash(_serverUrl), ".well-known/openid-configuration");
        var json = await _client.GetStringAsync(url, cancellation_token).ConfigureAwait(false);
        var document = Newtonsoft.Json.Linq.JObject.Parse(json);

        return new OAuthEndpoints
        {
            AuthEndpoint = new Uri((string) document["authorization_endpoint"]),
            TokenEndpoint = new Uri((string) document["token_endpoint"])
        };
    }

    public void Dispose() => _client.Dispose();
}
