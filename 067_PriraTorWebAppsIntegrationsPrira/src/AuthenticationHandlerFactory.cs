// Missing from the shipped part: the handler factory 089 registers for IAuthenticationHandlerFactory, and the
// handlers for the two authentication kinds that have none (no authentication; an API key, sent in the
// routing server's "X-Api-Key" header). OAuth settings get 067's OAuthAuthenticationHandler.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PriraTor.WebApps.Integrations.PriraTor.Authentication;

namespace PriraTor.WebApps.Integrations.PriraTor;

public class AuthenticationHandlerFactory : IAuthenticationHandlerFactory
{
    private readonly ILoggerFactory _loggerFactory;

    public AuthenticationHandlerFactory(ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
    }

    public IAuthenticationHandler For(AuthenticationBase? authentication = null) => authentication switch
    {
        OAuthAuthentication oauth => new OAuthAuthenticationHandler(oauth, _loggerFactory.CreateLogger<OAuthAuthenticationHandler>()),
        ApiKeyAuthentication apiKey => new ApiKeyAuthenticationHandler(apiKey),
        _ => new NoAuthenticationHandler()
    };
}

public class NoAuthenticationHandler : IAuthenticationHandler
{
    /// <summary>Nothing to add; a request refused once is not retried.</summary>
    public Task<bool> Authenticate(HttpRequestMessage request, CancellationToken cancellationToken = default,
        HttpResponseMessage? previousResponse = null) => Task.FromResult(previousResponse == null);
}

public class ApiKeyAuthenticationHandler : IAuthenticationHandler
{
    public const string Header = "X-Api-Key";

    private readonly ApiKeyAuthentication _settings;

    public ApiKeyAuthenticationHandler(ApiKeyAuthentication settings)
    {
        _settings = settings;
    }

    /// <summary>The key does not change, so a request refused once is not retried.</summary>
    public Task<bool> Authenticate(HttpRequestMessage request, CancellationToken cancellationToken = default,
        HttpResponseMessage? previousResponse = null)
    {
        if (previousResponse != null) return Task.FromResult(false);
        request.Headers.Remove(Header);
        request.Headers.Add(Header, _settings.ApiKey);
        return Task.FromResult(true);
    }
}

/// <summary>
/// Sends each request with the authentication of its instance; a 401 answer asks the handler once more
/// (with that answer) and, where it says so, sends the request again.
/// </summary>
internal class AuthenticatingMessageHandler : DelegatingHandler
{
    private readonly IAuthenticationHandler _authentication;

    public AuthenticatingMessageHandler(IAuthenticationHandler authentication, HttpMessageHandler inner) : base(inner)
    {
        _authentication = authentication;
    }

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        if (request.Content != null) await request.Content.LoadIntoBufferAsync();
        await _authentication.Authenticate(request, cancellationToken);
        var response = await base.SendAsync(request, cancellationToken);
        if (response.StatusCode != System.Net.HttpStatusCode.Unauthorized) return response;

        var retry = new HttpRequestMessage(request.Method, request.RequestUri) { Content = request.Content };
        foreach (var header in request.Headers) retry.Headers.TryAddWithoutValidation(header.Key, header.Value);
        if (!await _authentication.Authenticate(retry, cancellationToken, response)) return response;
        response.Dispose();
        return await base.SendAsync(retry, cancellationToken);
    }
}
