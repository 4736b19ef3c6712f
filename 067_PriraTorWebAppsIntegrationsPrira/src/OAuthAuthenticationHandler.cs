/*
 * Attaches a bearer token to outgoing requests through the OAuth client-credentials flow, but only
 * when the settings hold client-credentials options. Authenticate builds a new HttpClient on each
 * call, declines to act after any previous response other than 401, and asks
 * getClientCredentialsToken for a token. That method keys a static cache by endpoint and client id
 * and returns a cached token unless a 401 forced renewal. Otherwise it reads the discovery
 * document, requests a token from its token endpoint, and throws AuthenticationException if either
 * step reports an error.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Duende.IdentityModel.Client;
using PriraTor.WebApps.Common.OAuth;
using PriraTor.WebApps.Integrations.PriraTor.Authentication;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.Integrations.PriraTor;

public class OAuthAuthenticationHandler : IAuthenticationHandler
{
    private readonly OAuthAuthentication _settings;
    private readonly ILogger<OAuthAuthenticationHandler> _logger;
    /// <summary>
    /// Static, so every handler instance in the process shares the cached tokens, keyed by the
    /// target's string form.
    /// </summary>
    private static readonly MemoryCache ClientCredentials = new(new MemoryCacheOptions());

    public OAuthAuthenticationHandler(OAuthAuthentication settings, ILogger<OAuthAuthenticationHandler> logger)
    {
        _settings = settings;
        _logger = logger;
    }

    public async Task<bool> Authenticate(HttpRequestMessage request, CancellationToken cancellationToken = default,
        HttpResponseMessage? previousResponse = null)
    {
        // With any other options type the request is left unchanged and the method returns false.
        if (_settings.Options is ClientCredentialsOAuthOptions clientCredentialsOptions)
        {
            // The certificate setting applies to both the discovery call and the token call made
            // through this client.
            var defaultHttpClientHandler = new DefaultHttpClientHandler(_logger)
            {
                IgnoreSslCertificateErrors = clientCredentialsOptions.IgnoreSslCertificateErrors
            };
            using var httpClient = new HttpClient(defaultHttpClientHandler);
            
            // A null previousResponse means a first attempt. After a response, only a 401 lets the
            // method continue; any other status returns false without touching the request.
            if (previousResponse != null && previousResponse.StatusCode != HttpStatusCode.Unauthorized)
            {
                // Don't re-request a new token if the previous request was not a 401. 
                _logger.LogDebug(
                    "Previous response is not eligible for token re-issue. Status code: {statusCode}",
                    previousResponse.StatusCode);
                return false;
            }
            
            // The flag is true only after a 401, so a rejected cached token gets replaced. On a
            // first attempt it is false, so the cache may answer.
            var token = await getClientCredentialsToken(clientCredentialsOptions, httpClient, cancellationToken,
                previousResponse?.StatusCode == HttpStatusCode.Unauthorized);
            request.SetBearerToken(token.AccessToken!);
            return true;
        }

        return false;
    }

    private async Task<TokenResponse> getClientCredentialsToken(ClientCredentialsOAuthOptions clientCredentials,
        HttpClient client, CancellationToken cancellationToken = default, bool forceNewToken = true)
    {
        var target = ClientCredentialsTokenTarget.Create(clientCredentials.Endpoint, clientCredentials.ClientId);
        
        _logger.LogDebug("Getting new client_credentials token for target {target}", target);
        // The parameter defaults to true, which would skip the cache, but Authenticate always
        // passes the flag explicitly.
        if (!forceNewToken && ClientCredentials.TryGetValue(target.ToString(), out var value))
        {
            // Found in cache.
            _logger.LogDebug("Cache hit success. Returning stored token for {target}", target);
            return value as TokenResponse;
        }

        var discoveryDocument = await client.GetDiscoveryDocumentAsync(clientCredentials.Endpoint, cancellationToken);
        if (discoveryDocument.IsError)
        {
            _logger.LogError("Failed to contact discovery endpoint for target {target}", target);
            throw new AuthenticationException(discoveryDocument.Error);
        }

        var tokenResponse = await client.RequestClientCredentialsTokenAsync(new ClientCredentialsTokenRequest
        {
            Address = discoveryDocument.TokenEndpoint,
            ClientId = clientCredentials.ClientId,
            ClientSecret = clientCredentials.ClientSecret
        }, cancellationToken);

        if (tokenResponse.IsError)
        {
            _logger.LogError("Token request for {target} failed. Message: {message}", target, tokenResponse.Error);
            throw new AuthenticationException(tokenResponse.Error);
        }

        // ExpiresIn of 3600 caches the token for one hour. A value of zero or below still returns
        // the token but leaves it out of the cache, so the next call fetches a new one.
        var timeout = TimeSpan.FromSeconds(tokenResponse.ExpiresIn);
        if (tokenResponse.ExpiresIn > 0)
        {
            ClientCredentials.Set(target.ToString(), tokenResponse, timeout);
            _logger.LogDebug("Stored token for {target} expiring at {expiration}", target, timeout);
        }
        
        return tokenResponse;
    }

}
