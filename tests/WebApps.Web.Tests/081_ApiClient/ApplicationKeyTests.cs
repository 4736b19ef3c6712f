/*
 * Checks that an application key stands in for the signed-in cookie when the generated clients
 * call the app. A key is made by posting to the account's applications endpoint with a cookie
 * client, which returns the key's id and secret. The cookie client is then disposed, and the
 * clients are built with only the key. The calls are made as the key's owner, so results follow
 * that user's rights. That covers a forms page whose fields only a granted user may read. A key
 * with changed characters, or one deleted through its id, gets a 401.
 */
using System.Net;
using System.Net.Http.Json;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Pages;
using PriraTor.WebApps.Users;

namespace WebApps.Web.Tests;

/// <summary>
/// 081's API clients on the started app with a user's application key (made on the account API, api/account/applications,
/// by the signed-in user), sent as "Authorization: Key &lt;key&gt;".
/// </summary>
[Collection("Web app")]
public class ApplicationKeyTests(WebApp app)
{
    /// <summary>
    /// Posts an empty body to create a key for whoever the client is signed in as, and returns the
    /// created key's id and secret.
    /// </summary>
    private async Task<(string Id, string Key)> newKey(HttpClient signedIn)
    {
        var created = await signedIn.PostAsJsonAsync("api/account/applications", new { });
        // A failed status fails the test with the response body as its message, so the server's
        // reason shows in the output.
        Assert.True(created.StatusCode == HttpStatusCode.OK, await created.Content.ReadAsStringAsync());
        var key = JObject.Parse(await created.Content.ReadAsStringAsync());
        return ((string)key["id"]!, (string)key["key"]!);
    }

    [Fact]
    public async Task The_clients_call_the_app_as_the_keys_user()
    {
        await RunUsers.Ensure(app, "key-found", "Found-Pass-1");
        // The key is made by the administrator, so the account client must report "admin" as the
        // current user.
        var (admin, _) = await RunUsers.Admin(app);
        var (_, key) = await newKey(admin);
        admin.Dispose();
        var endpoint = app.Address.ToString();

        var current = await new AccountClient(endpoint, key).CurrentUser(default);
        Assert.True(current.Authenticated);
        Assert.Equal("admin", current.Id);
        var users = (await new UsersClient(endpoint, key).SearchUsers(new SearchFilter { Email = "key-found@example.com" }, default)).ToList();
        Assert.Equal("key-found", Assert.Single(users).Id);
        Assert.NotNull(await new PageClient(endpoint, key).GetPages());
    }

    [Fact]
    public async Task The_forms_dispatchers_page_list_holds_a_forms_page_by_its_short_type()
    {
        var (admin, _) = await RunUsers.Admin(app);
        // Makes a forms page with no fields through the admin API, and the key's page list must
        // show it with the type "DFA".
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/administration/apps/forms/page", new { id = "dispatch-leave", name = "Leave", fields = Array.Empty<object>() })).StatusCode);
        var (_, key) = await newKey(admin);
        admin.Dispose();

        // As 250's MainPresenter lists the forms pages it dispatches to.
        var pages = await new PageClient(app.Address.ToString(), key).GetPages();
        Assert.Contains(pages, p => p.Id == "dispatch-leave" && p.Type == "DFA");
    }

    [Fact]
    public async Task The_forms_dispatcher_reads_the_fields_of_a_page_that_requires_sign_in_with_the_keys_user()
    {
        // The key belongs to "key-fields", not the administrator, so only the page grant below
        // lets it read the fields.
        var (user, _) = await RunUsers.SignedIn(app, "key-fields", "Fields-Pass-1");
        var (_, key) = await newKey(user);
        user.Dispose();
        var (admin, _) = await RunUsers.Admin(app);
        // The page requires authentication and grants only the user "key-fields", so reading its
        // fields succeeds only if the key is resolved to that user.
        Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/administration/apps/forms/page", new
        {
            id = "dispatch-claim", name = "Claim",
            fields = new[] { new { type = "custom", id = "claimant", name = "Claimant", display = "text" } },
            permissions = new { requiresAuthentication = true, users = new[] { new { grant = true, principal = new { type = "user", id = "key-fields" } } } },
        })).StatusCode);
        admin.Dispose();

        // As 250's MainPresenter reads the fields of the forms page it maps its rows to.
        var fields = await new PageClient(app.Address.ToString(), key).GetMetadataDefinitions("dispatch-claim");
        Assert.Equal(new[] { "claimant" }, fields.Select(f => f.Id));
    }

    [Fact]
    public async Task A_wrong_or_deleted_key_is_refused()
    {
        var (user, _) = await RunUsers.SignedIn(app, "key-owner", "Owner-Pass-1");
        var (id, key) = await newKey(user);
        var endpoint = app.Address.ToString();
        // Before any change, the fresh key is accepted, so the later 401s come only from the
        // altered or deleted key.
        Assert.NotNull(await new PageClient(endpoint, key).GetPages());

        // The key with its last four characters replaced by zeros is sent.
        var wrong = await Assert.ThrowsAsync<PriraTorApiException>(() => new PageClient(endpoint, key[..^4] + "0000").GetPages());
        Assert.Equal(401, Assert.IsType<PriraTor.WebApps.API.SwaggerException>(wrong.InnerException).StatusCode);

        // Deletes the key by the id returned at creation, still using the owner's cookie client.
        Assert.Equal(HttpStatusCode.OK, (await user.DeleteAsync($"api/account/applications/{id}")).StatusCode);
        user.Dispose();
        // After deletion, the exact key that worked above is refused with 401.
        var deleted = await Assert.ThrowsAsync<PriraTorApiException>(() => new UsersClient(endpoint, key).SearchUsers(new SearchFilter { Email = "admin" }, default));
        Assert.Equal(401, Assert.IsType<PriraTor.WebApps.API.SwaggerException>(deleted.InnerException).StatusCode);
    }
}
