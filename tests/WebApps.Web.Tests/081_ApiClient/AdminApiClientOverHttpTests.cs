/*
 * Checks the generated account and users clients against the running app over real HTTP. The first
 * test signs in as the administrator and hands the resulting cookie container to each client's
 * handler. It then expects the current account and a one-user email search. The second test calls
 * the same clients with no cookies and expects an unauthenticated account and a 401 on search. The
 * search's 401 arrives as a PriraTorApiException that wraps a SwaggerException.
 */
using PriraTor.WebApps;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Users;

namespace WebApps.Web.Tests;

/// <summary>081's API clients against the started app over HTTP, with the sign-in cookie of the run's administrator.</summary>
[Collection("Web app")]
public class AdminApiClientOverHttpTests(WebApp app)
{
    [Fact]
    public async Task The_clients_read_the_signed_in_account_and_search_the_users()
    {
        await RunUsers.Ensure(app, "client-found", "Found-Pass-1");
        var (admin, cookies) = await RunUsers.Admin(app);
        // Only the cookie container is reused below, so the signed-in HttpClient can be disposed
        // before the clients run.
        admin.Dispose();
        var endpoint = app.Address.ToString();

        // Each client gets its own handler that shares the administrator's cookies, so it calls
        // the app as that account.
        var current = await new AccountClient(endpoint, handler: new HttpClientHandler { CookieContainer = cookies }).CurrentUser(default);
        Assert.True(current.Authenticated);
        Assert.Equal(("admin", "admin@example.com"), (current.Id, current.Email));

        // The email filter matches only the user ensured above, so exactly one result is expected.
        var users = (await new UsersClient(endpoint, handler: new HttpClientHandler { CookieContainer = cookies })
            .SearchUsers(new SearchFilter { Email = "client-found@example.com" }, default)).ToList();
        Assert.Equal("client-found", Assert.Single(users).Id);
    }

    [Fact]
    public async Task Without_a_sign_in_the_account_is_unauthenticated_and_the_search_raises_the_api_error()
    {
        var endpoint = app.Address.ToString();
        // A bare handler sends no cookies, so the account endpoint still answers, but with
        // Authenticated false.
        Assert.False((await new AccountClient(endpoint, handler: new HttpClientHandler()).CurrentUser(default)).Authenticated);
        var error = await Assert.ThrowsAsync<PriraTorApiException>(() => new UsersClient(endpoint, handler: new HttpClientHandler())
            .SearchUsers(new SearchFilter { Email = "admin" }, default));
        // The client's exception keeps the transport's SwaggerException as its inner exception,
        // and that exception carries the HTTP status.
        Assert.Equal(401, Assert.IsType<PriraTor.WebApps.API.SwaggerException>(error.InnerException).StatusCode);
    }
}
