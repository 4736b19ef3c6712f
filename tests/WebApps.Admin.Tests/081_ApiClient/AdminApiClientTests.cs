/*
 * Runs the admin API clients against an ApiHost that answers fixed JSON or status codes. It then
 * checks what each client parsed and, through the host's recorded requests, what it sent. Each
 * test starts its own host, so the recorded requests hold only that test's calls, in the order
 * they arrived. The last test needs no host: it checks the API models' JSON type discriminators
 * directly.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using PriraTor.WebApps;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Pages;
using PriraTor.WebApps.Pages.Indexing;
using PriraTor.WebApps.Users;
using Api = PriraTor.WebApps.API;

namespace WebApps.Admin.Tests.ApiClient;

public class AdminApiClientTests
{
    [Fact]
    public async Task Pages_are_listed_with_the_key_and_impersonation_sent()
    {
        await using var host = await ApiHost.Start(app => app.MapGet("/api/pages", () => Results.Text(
            """[{"type":"DFA","name":"Leave form","id":"leave"},{"type":"RIA","name":"Invoices","id":"inv"}]""", "application/json")));

        // The impersonation value is sent unchanged, while the key is sent under the "Key" scheme,
        // so "k-1" arrives as "Key k-1".
        var pages = (await new PageClient(host.Endpoint, key: "k-1", impersonation: "jo@example.test").GetPages()).ToList();

        Assert.Equal(new[] { ("leave", "Leave form", "DFA"), ("inv", "Invoices", "RIA") }, pages.Select(p => (p.Id, p.Name, p.Type)));
        // Single also proves the client made exactly one call to get both pages.
        var request = Assert.Single(host.Requests);
        Assert.Equal("Key k-1", request.Headers["Authorization"]);
        Assert.Equal("jo@example.test", request.Headers["X-NORVETRA-Impersonate"]);
    }

    [Fact]
    public async Task User_search_posts_the_email_and_reads_string_ids()
    {
        await using var host = await ApiHost.Start(app => app.MapPost("/api/users/search", () => Results.Text(
            """{"users":[{"name":"Jo","id":"local|7f3a","email":"jo@example.test","roles":["Admin"]},{"name":"Al","id":"local|2","email":"al@example.test","roles":null}]}""", "application/json")));

        // Ids such as "local|7f3a" are not numbers, so the model has to hold them as strings. Only
        // the filter's Email is checked in the posted body below.
        var users = (await new UsersClient(host.Endpoint).SearchUsers(new SearchFilter { Email = "@example.test", Name = "ignored" }, default)).ToList();

        Assert.Equal("local|7f3a", users[0].Id);
        Assert.Equal(new[] { "Admin" }, users[0].Roles);
        // A null roles array in the JSON comes back as an empty list, not as null.
        Assert.Empty(users[1].Roles);
        Assert.Equal("@example.test", JsonConvert.DeserializeAnonymousType(host.Requests.Single().Body, new { email = "" }).email);
    }

    [Fact]
    public async Task Current_user_is_signed_out_on_401_and_other_failures_raise_the_api_error()
    {
        // The route's lambda reads status on each request, so changing it below changes the next
        // answer without restarting the host.
        var status = 401;
        await using var host = await ApiHost.Start(app => app.MapGet("/api/account", () => Results.StatusCode(status)));
        var client = new AccountClient(host.Endpoint, key: "k");

        // A 401 is turned into a signed-out user rather than an exception.
        Assert.False((await client.CurrentUser(default)).Authenticated);

        status = 500;
        var error = await Assert.ThrowsAsync<PriraTorApiException>(() => client.CurrentUser(default));
        // Other failures are wrapped in the client's own exception, whose inner exception keeps
        // the HTTP status.
        Assert.Equal(500, Assert.IsType<Api.SwaggerException>(error.InnerException).StatusCode);
    }

    [Fact]
    public async Task Indexing_queues_are_queried_and_created_and_403_is_an_authorization_error()
    {
        var typeId = Guid.NewGuid();
        // Three dollar signs make {{{ }}} the interpolation, so the JSON's single braces stay
        // literal. Count, Type.Id and Default are nullable and are read with .Value below.
        var queue = $$$"""{"id":"{{{Guid.NewGuid()}}}","name":"Inbox","count":3,"status":"Suspended","type":{"id":"{{{typeId}}}","name":"Shared","type":"shared","default":true}}""";
        await using var host = await ApiHost.Start(app =>
        {
            app.MapGet("/api/indexing/queues", () => Results.Text($$"""{"queues":[{{queue}}]}""", "application/json"));
            app.MapPost("/api/indexing/queues", () => Results.Text(queue, "application/json"));
            app.MapGet("/api/indexing/queueTypes", () => Results.StatusCode(403));
        });
        var client = new IndexingClient(host.Endpoint, "k");

        var found = Assert.Single(await client.GetQueues(pageId: "inv", typeId: typeId, name: "In"));
        var created = await client.CreateQueue(typeId, "Inbox");

        Assert.Equal(("Inbox", 3, Api.QueueStatus.Suspended, typeId, true), (found.Name, found.Count.Value, found.Status, found.Type.Id.Value, found.Type.Default.Value));
        // The query carries TypeId, PageId and Name in that order, and the Guid is in the "D"
        // form: hyphenated, with no braces.
        Assert.Equal($"/api/indexing/queues?TypeId={typeId:D}&PageId=inv&Name=In", host.Requests[0].PathAndQuery);
        // Requests[1] is the POST because requests are recorded as they arrive, and GetQueues ran
        // first.
        Assert.Equal(typeId, JsonConvert.DeserializeAnonymousType(host.Requests[1].Body, new { typeId = Guid.Empty, name = "" }).typeId);
        Assert.Equal("Inbox", created.Name);
        // The 403 from queueTypes becomes the authorization exception, not the general API error.
        await Assert.ThrowsAsync<WebAppsAuthorizationException>(() => client.GetQueueTypes());
    }

    [Fact]
    public void Polymorphic_models_read_and_write_their_discriminator()
    {
        // The "type" property picks the concrete subclass when reading, and it is written first
        // when writing.
        var field = JsonConvert.DeserializeObject<Api.Field>("""{"type":"separator","name":"Part 2"}""");

        var separator = Assert.IsType<Api.Separator>(field);
        Assert.Equal("Part 2", separator.Name);
        Assert.StartsWith("{\"type\":\"separator\"", JsonConvert.SerializeObject(separator));
        Assert.IsType<Api.SingleMetadataModel>(JsonConvert.DeserializeObject<Api.MetadataItemModel>("""{"type":"single","id":"a","value":"1"}"""));
    }
}
