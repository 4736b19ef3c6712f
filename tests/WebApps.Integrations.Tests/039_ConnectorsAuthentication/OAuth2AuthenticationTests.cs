/*
 * Tests OAuth2 client-credentials authentication against a real HTTP token endpoint that runs
 * inside the test process. InitializeAsync starts a minimal web app on a free loopback port. Its
 * token route records every posted form, checks the client's Basic credentials, and either issues
 * a new numbered bearer token or answers with an OAuth2 error. The handler helper builds the whole
 * chain (handler factory, flow factory, token endpoint client factory and in-memory token manager)
 * for one client. The tests then count the recorded requests to tell whether a token came from the
 * manager or from the endpoint.
 */
using System.Net.Http.Headers;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Connectors.Authentication.OAuth2;

namespace WebApps.Integrations.Tests.ConnectorsAuthentication;

/// <summary>
/// The connectors' OAuth2 authentication (039 over 040/042): a handler made by the handler factory acquires a
/// client-credentials token from a token endpoint (a small one on 127.0.0.1 that issues numbered tokens to
/// one client), keeps it in the token manager, and acquires a new one once it is invalidated.
/// </summary>
public sealed class OAuth2AuthenticationTests : IAsyncLifetime
{
    private WebApplication _endpoint = null!;
    /// <summary>
    /// Requests arrive on server threads while the test reads the list, so writes are made under a
    /// lock. xUnit creates a new test-class instance for each test, so each test starts with an
    /// empty list.
    /// </summary>
    private readonly List<Dictionary<string, string>> _requests = new();
    /// <summary>
    /// The counter starts at 0 and is incremented before use, so the first token issued is
    /// "token-1".
    /// </summary>
    private int _issued;

    public async Task InitializeAsync()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        // Port 0 lets the operating system choose a free port. The real address is read back from
        // _endpoint.Urls after StartAsync.
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _endpoint = builder.Build();
        _endpoint.MapPost("/connect/token", async (HttpContext c) =>
        {
            // Each form becomes a dictionary keyed by parameter name, such as grant_type and
            // scope, which the tests assert on.
            var form = (await c.Request.ReadFormAsync()).ToDictionary(f => f.Key, f => f.Value.ToString());
            lock (_requests) _requests.Add(form);
            // The expected header is built from the client id and the correct secret, so a handler
            // built with any other secret gets a 401 "invalid_client".
            var basic = Convert.ToBase64String(Encoding.UTF8.GetBytes("connector:s3cret"));
            if (c.Request.Headers.Authorization != $"Basic {basic}")
                return Results.Json(new { error = "invalid_client", error_description = "Client authentication failed" }, statusCode: 401);
            // expires_in of 3600 seconds is why the test expects ExpiresAt to be more than 59
            // minutes ahead. The extra "tenant" member is expected to come back in
            // AdditionalProperties.
            return Results.Json(new { access_token = $"token-{Interlocked.Increment(ref _issued)}", token_type = "Bearer", expires_in = 3600, tenant = "t1" });
        });
        await _endpoint.StartAsync();
    }

    public async Task DisposeAsync() => await _endpoint.DisposeAsync();

    /// <summary>
    /// Each call creates its own InMemoryOAuth2TokenManager, so handlers never share a cached
    /// token.
    /// </summary>
    private IOAuth2AuthenticationHandler handler(string secret)
    {
        ILogger logger = NullLogger.Instance;
        var factory = new OAuth2AuthenticationHandlerFactory(logger,
            new OAuth2AuthorisationFlowFactory(new OAuth2TokenEndpointClientFactory(logger)), new InMemoryOAuth2TokenManager());
        return factory.Create(new OAuth2AuthenticationOptions
        {
            GrantType = OAuth2GrantTypes.ClientCredentials,
            ClientAuthenticationMethod = ClientAuthenticationMethods.ClientSecretBasic,
            TokenEndpointUri = new Uri(_endpoint.Urls.First() + "/connect/token"),
            ClientId = "connector",
            ClientSecret = secret,
            Scope = ["documents.read", "documents.write"]
        });
    }

    [Fact]
    public async Task A_client_credentials_token_is_acquired_kept_and_replaced_once_invalidated()
    {
        var auth = handler("s3cret");

        var first = await auth.GetOrRenewTokenAsync(default);
        Assert.Equal(("token-1", "Bearer"), (first!.AccessToken, first.TokenType));
        Assert.True(first.ExpiresAt > DateTimeOffset.UtcNow.AddMinutes(59));
        Assert.Equal("t1", first.AdditionalProperties["tenant"]);
        var request = Assert.Single(_requests);
        Assert.Equal("client_credentials", request["grant_type"]);
        Assert.Equal("documents.read documents.write", request["scope"]);

        // The second call is answered from the token manager, so the endpoint still has only the
        // one request.
        Assert.Equal("token-1", (await auth.GetOrRenewTokenAsync(default))!.AccessToken);
        Assert.Single(_requests);

        // Once the token is invalidated, the next call posts to the endpoint again and receives
        // the next numbered token.
        await auth.InvalidateTokenAsync(default);
        Assert.Equal("token-2", (await auth.GetOrRenewTokenAsync(default))!.AccessToken);
        Assert.Equal(2, _requests.Count);
    }

    [Fact]
    public async Task A_refused_client_gets_the_endpoints_error_and_asks_again_next_time()
    {
        var auth = handler("wrong");

        // A refusal does not throw. It returns a result carrying the endpoint's error code and
        // description.
        var refused = await auth.GetOrRenewTokenAsync(default);
        Assert.Equal(("invalid_client", "Client authentication failed"), (refused!.ErrorCode, refused.ErrorDescription));

        await auth.GetOrRenewTokenAsync(default);
        // No token was kept after the refusal, so the second call posts again, which makes two
        // requests in all.
        Assert.Equal(2, _requests.Count);
    }
}
