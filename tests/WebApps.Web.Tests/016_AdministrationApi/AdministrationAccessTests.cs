/*
 * Drives the administration endpoints of the shared started app over HTTP, with clients signed in
 * through RunUsers. It covers restricted administrators, log files, the user audit, quotas, a
 * cloud licence configure, inbuilt Microsoft OAuth providers and temporary admin keys. Refusals
 * are checked through the cookie scheme's redirect to the access-denied page, by the refused
 * helper. Tests in the collection share one app, so every test uses its own user names and ids.
 * The licence test also changes a process-wide environment variable for the length of its call.
 */
using System.Net;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.Infrastructure;

namespace WebApps.Web.Tests;

/// <summary>
/// The administration's restricted administrators, logs, user audit, quotas, cloud licence and OAuth providers on the
/// started app, over HTTP (no licence is loaded).
/// </summary>
[Collection("Web app")]
public class AdministrationAccessTests(WebApp app)
{
    [Fact]
    public async Task A_restricted_administrator_reaches_only_her_grants_and_loses_them_in_her_session_once_removed()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The grant gives the user principal just two permissions, reading local users and
            // logs, with the super-admin flag off.
            var grant = await admin.PostAsync("/api/administration/adminUsers", json("""
                {"user":{"grant":true,"principal":{"id":"erin","name":"erin","type":"user"}},
                 "otherAdminUserAccess":{"isSuperAdmin":false,"permissions":["users.localUsers.read","logs"]}}
                """));
            Assert.Equal(HttpStatusCode.OK, grant.StatusCode);

            var (erin, _) = await RunUsers.SignedIn(app, "erin", "Erin-Pass-1");
            using (erin)
            {
                Assert.Equal(HttpStatusCode.OK, (await erin.GetAsync("/api/administration/localUsers")).StatusCode);
                Assert.Equal(HttpStatusCode.OK, (await erin.GetAsync("/api/administration/logs/local")).StatusCode);
                // Everything outside those two permissions is refused. This includes creating a
                // local user, because the grant covers only reading them.
                refused(await erin.GetAsync("/api/administration/general"));
                refused(await erin.GetAsync("/api/administration/notifications"));
                refused(await erin.PostAsync("/api/administration/localUsers", json("""{"userName":"by-erin","password":"Pa55word!"}""")));

                // The grant is removed while the restricted user's client still holds its sign-in
                // cookie. The next check shows that the live session loses access, not only later
                // sign-ins. DELETE carries a JSON body here, so the request is built by hand.
                var removed = await admin.SendAsync(new HttpRequestMessage(HttpMethod.Delete, "/api/administration/adminUsers")
                    { Content = json("""{"grant":true,"principal":{"id":"erin","type":"user"}}""") });
                Assert.Equal(HttpStatusCode.OK, removed.StatusCode);
                refused(await erin.GetAsync("/api/administration/localUsers"));
            }

            // The administrator keeps full access, and filtering local users by the refused name
            // shows that the refused create left no user behind.
            Assert.Equal(HttpStatusCode.OK, (await admin.GetAsync("/api/administration/general")).StatusCode);
            Assert.DoesNotContain(JObject.Parse(await admin.GetStringAsync("/api/administration/localUsers?take=50&filter=by-erin"))["localUsers"]!,
                u => (string?)u["userName"] == "by-erin");
        }
    }

    [Fact]
    public async Task A_restricted_administrator_is_shown_the_options_granted_under_her_features()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // templates.digest is granted as a child permission under the templates feature.
            var grant = await admin.PostAsync("/api/administration/adminUsers", json("""
                {"user":{"grant":true,"principal":{"id":"fern","name":"fern","type":"user"}},
                 "otherAdminUserAccess":{"isSuperAdmin":false,"permissions":["templates","templates.digest"]}}
                """));
            Assert.Equal(HttpStatusCode.OK, grant.StatusCode);

            var (fern, _) = await RunUsers.SignedIn(app, "fern", "Fern-Pass-1");
            using (fern)
            {
                // The access endpoint lists only the features this user holds, each with the child
                // permissions granted under it. Exactly one feature with one child is expected.
                var features = JArray.Parse(await fern.GetStringAsync("/api/administration/adminUsers/access"));
                var templates = Assert.Single(features);
                Assert.Equal("templates", (string?)templates["id"]);
                Assert.Equal(["templates.digest"], templates["children"]!.Select(c => (string?)c["permissionFullName"]));
            }
        }
    }

    [Fact]
    public async Task The_logs_list_holds_the_file_the_app_writes_and_it_is_read()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The first listed log must be a real file under App_Data/Logs in the app's folder, so
            // the listing and the disk agree.
            var name = (string)JArray.Parse(await admin.GetStringAsync("/api/administration/logs/local")).First()["name"]!;
            Assert.True(File.Exists(Path.Combine(app.Folder, "App_Data", "Logs", name)));

            // Reading the same name through the log endpoint must return non-empty content.
            var read = await admin.GetAsync($"/api/administration/logs/local/log?logName={name}");
            Assert.Equal(HttpStatusCode.OK, read.StatusCode);
            Assert.NotEmpty(await read.Content.ReadAsStringAsync());
        }
    }

    [Fact]
    public async Task The_user_audit_lists_a_refused_sign_in_a_sign_in_and_a_sign_out()
    {
        // Ensure creates the user when needed, so the wrong password below is refused for an
        // account that exists.
        await RunUsers.Ensure(app, "audited", "Audited-Pass-1");
        // A fresh client without a cookie posts the wrong password and gets 401. That attempt
        // should be audited as a failed login.
        using (var stranger = app.Client())
            Assert.Equal(HttpStatusCode.Unauthorized, (await stranger.PostAsync("/Account/LoginForms",
                new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = "audited", ["password"] = "wrong" }))).StatusCode);
        var (user, _) = await RunUsers.SignedIn(app, "audited", "Audited-Pass-1");
        using (user)
            Assert.Equal(HttpStatusCode.Redirect, (await user.GetAsync("/Account/Logout")).StatusCode);

        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            var audit = JObject.Parse(await admin.GetStringAsync("/api/administration/logs/users?term=audited"));
            // Rows are sorted as (action, status) tuples, so the check does not depend on the
            // order the audit returns them. The term filter must yield exactly these three entries
            // for this user.
            var rows = audit["logs"]!.Select(l => ((string?)l["action"], (string?)l["status"])).OrderBy(r => r).ToArray();
            Assert.Equal(new[] { ("Login", "Failed"), ("Login", "Success"), ("Logout", "Success") }, rows);
        }
    }

    [Fact]
    public async Task The_quotas_answer_with_no_licence_loaded()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            var appCredits = await admin.GetAsync("/api/administration/quota/appCredits");
            Assert.Equal(HttpStatusCode.OK, appCredits.StatusCode);
            // With no licence loaded the app-credit quota is an empty list rather than an error.
            // The indexing breakdown must also answer with success.
            Assert.Empty(JArray.Parse(await appCredits.Content.ReadAsStringAsync()));
            Assert.True((await admin.GetAsync("/api/administration/quota/indexing/breakdown")).IsSuccessStatusCode);
        }
    }

    [Fact]
    public async Task A_cloud_licence_configure_sends_its_request_and_is_refused_by_the_licence_service()
    {
        // Starts a minimal web app inside the test to act as the licence service. It binds to
        // loopback port 0, so the OS picks a free port. It records each posted body and always
        // answers with a failed sync and a message.
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        await using var service = builder.Build();
        var received = new List<JObject>();
        service.MapPost("/sync", async (HttpContext context) =>
        {
            received.Add(JObject.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync()));
            return Results.Json(new { success = false, message = "no such licence", state = 4 });
        });
        await service.StartAsync();
        // The bound address is only known after start, so it is read from IServerAddressesFeature.
        // Single holds because only one URL was configured.
        var address = service.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.Single();
        // The app under test takes the licence service URL from this variable. It is set before
        // the configure call and cleared in finally, so later tests never post to the stopped
        // service.
        Environment.SetEnvironmentVariable("NORVETRA_LICENSE_SERVICE_URL", address + "/sync");
        try
        {
            var (admin, _) = await RunUsers.Admin(app);
            using (admin)
            {
                // The token is posted as a JSON string literal, with the quotes included, not as
                // an object.
                var configured = JObject.Parse(await (await admin.PostAsync("/api/administration/license/cloud/configure", json("\"token-1\""))).Content.ReadAsStringAsync());
                // The service's failure message must surface in the response's error field, and
                // success must be false.
                Assert.False((bool)configured["success"]!);
                Assert.Contains("no such licence", (string?)configured["error"]);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("NORVETRA_LICENSE_SERVICE_URL", null);
        }
        // Exactly one sync request reached the service, and its LicenseStatistics report zero app
        // credits used.
        Assert.Equal(0, (int)Assert.Single(received)["LicenseStatistics"]!["AppCreditUsed"]!);
    }

    [Fact]
    public async Task An_inbuilt_Microsoft_provider_is_created_as_the_Microsoft_module_s()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            var id = Guid.NewGuid();
            // Posts to the non-API administration route with a fresh provider id and connection
            // id.
            var created = await admin.PostAsync($"/administration/oauth/microsoftInbuilt/create?providerId={id}&externalConnectionId={Guid.NewGuid()}", null);
            Assert.Equal(HttpStatusCode.OK, created.StatusCode);
            // The provider is looked up in SettingsManager's cached settings by the id just sent,
            // so the create must already be reflected in the cache.
            var provider = Assert.Single(app.Host.Services.GetRequiredService<SettingsManager>().Cached.OAuthProviders.Providers, p => p.Id == id);
            // A new inbuilt provider is typed microsoft and stays Pending Authentication until it
            // is authenticated.
            Assert.Equal(("microsoft", "Pending Authentication"), (provider.ProviderType, provider.Status));
        }
    }

    [Fact]
    public async Task A_temporary_admin_key_reads_its_connector_instance_until_deleted_and_an_expired_key_reads_none()
    {
        // Creates a connector instance named Codes in its own folder, and the temporary keys are
        // scoped to it.
        var instance = await FieldsApiIntegrationTests.CodesInstance(app, Path.Combine(app.Folder, "admin-keys"));
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        using (var caller = app.Client(false))
        {
            // Creates a key for the connector instance with the given expiry in round-trip O
            // format. The JSON answer carries the key's id and accessKey.
            async Task<JObject> key(DateTimeOffset expiresAt) => JObject.Parse(await (await admin.PostAsync("/api/administration/tempAdminKeys/create",
                json($$"""{"entityName":"connector","entityId":"{{instance}}","entityDisplayName":"Codes","expiresAt":"{{expiresAt:O}}"}"""))).Content.ReadAsStringAsync());
            // Reads a connector instance by id, presenting only the key in the X-API-KEY header.
            Task<HttpResponseMessage> read(JObject key, Guid id) =>
                caller.SendAsync(new HttpRequestMessage(HttpMethod.Get, $"/api/administration/connectors/instances/{id}") { Headers = { { "X-API-KEY", (string)key["accessKey"]! } } });

            // A key valid for one more hour reads its own instance and gets the instance's name
            // back.
            var current = await key(DateTimeOffset.Now.AddHours(1));
            var ok = await read(current, instance);
            Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
            Assert.Equal("Codes", (string?)JObject.Parse(await ok.Content.ReadAsStringAsync())["name"]);
            // Another instance id gets 403, not 401: the key is accepted, but only for the entity
            // it was created for.
            Assert.Equal(HttpStatusCode.Forbidden, (await read(current, Guid.NewGuid())).StatusCode);
            // The application count is taken before and after a POST with the key. This shows the
            // 401 left nothing created.
            var applications = JArray.Parse(await admin.GetStringAsync("/api/account/applications")).Count;
            Assert.Equal(HttpStatusCode.Unauthorized, (await caller.SendAsync(new HttpRequestMessage(HttpMethod.Post, "/api/account/applications")
                { Content = json("{}"), Headers = { { "X-API-KEY", (string)current["accessKey"]! } } })).StatusCode);
            Assert.Equal(applications, JArray.Parse(await admin.GetStringAsync("/api/account/applications")).Count);

            // Deleting the key by its id ends its access at once, so the same read now gets 401.
            Assert.Equal(HttpStatusCode.OK, (await admin.DeleteAsync($"/api/administration/tempAdminKeys?id={current["id"]}")).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, (await read(current, instance)).StatusCode);
            // A key created with an expiry one minute in the past is refused from its first use.
            Assert.Equal(HttpStatusCode.Unauthorized, (await read(await key(DateTimeOffset.Now.AddMinutes(-1)), instance)).StatusCode);
        }
    }

    /// <summary>The cookie scheme answers a refused user with its access-denied page.</summary>
    private static void refused(HttpResponseMessage response)
    {
        Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        Assert.StartsWith("/Account/AccessDenied", response.Headers.Location!.AbsolutePath);
    }

    private static StringContent json(string body) => new(body, Encoding.UTF8, "application/json");
}
