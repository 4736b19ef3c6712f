/*
 * Creates a uniquely named lookup table on the shared authority server and points a fresh test
 * site's authority settings at that server. It then registers one data query on the site and runs
 * it through the query service with a form carrying a code field. The remote flag chooses between
 * asking the server and querying a local SQLite copy kept in the site's cache folder, and both
 * paths must return the same row.
 */
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Connections;
using PriraTor.WebApps.Integrations.AuthorityServer;
using PriraTor.WebApps.Util.Filter;
using PriraTor.WebApps.Util.Filter.Data;
using PriraTor.WebApps.Util.Query.AuthorityService;

namespace WebApps.Integrations.Tests.AuthorityQuery;

/// <summary>
/// The authority query service (087) runs a site's data query, its {{ }} placeholders filled from the form,
/// against the lookup tables of the authority server (155, started here) through the authority-server
/// integration service: remotely on the server, or on a local SQLite copy of the table.
/// </summary>
public sealed class AuthorityQueryServiceTests : IClassFixture<AuthorityServer>, IDisposable
{
    private readonly AuthorityServer _server;
    private readonly TestSite _site = new();

    public AuthorityQueryServiceTests(AuthorityServer server) => _server = server;

    public void Dispose() => _site.Dispose();

    private async Task<string> colours()
    {
        var admin = await _server.AdminAsync();
        // The class fixture shares one server across tests, so each table name is made unique. It
        // is seven letters of prefix plus nine hex digits of a new Guid, cut to sixteen
        // characters.
        var name = $"Colours{Guid.NewGuid():N}"[..16];
        // The table is created without columns, and its id is read from result.id in the JSON
        // reply. The two columns and the three CSV rows are then added against that id.
        var table = await (await admin.PostAsJsonAsync("api/v1/tables", new { tableName = name, columns = Array.Empty<object>() })).Content.ReadFromJsonAsync<JsonElement>();
        var id = table.GetProperty("result").GetProperty("id").GetInt32();
        (await admin.PostAsJsonAsync($"api/v1/tables/{id}/columns", new { columnName = "Code", columnType = "string", required = false, unique = false, defaultValue = "" })).EnsureSuccessStatusCode();
        (await admin.PostAsJsonAsync($"api/v1/tables/{id}/columns", new { columnName = "Name", columnType = "string", required = false, unique = false, defaultValue = "" })).EnsureSuccessStatusCode();
        (await admin.PostAsync($"api/v1/tables/{id}/Upload", new StringContent("Code,Name\nR,Red\nB,Blue\nG,Green\n"))).EnsureSuccessStatusCode();
        return name;
    }

    private async Task<AuthorityQueryService> service(string query, bool remote)
    {
        var settings = _site.Settings.Cached.AuthorityServerSettings;
        settings.Enabled = true;
        settings.Url = _server.BaseAddress.ToString();
        settings.ApiKey = AuthorityServer.ApiKey;
        // The two flags are always set opposite each other: remote mode without SQLite, or a local
        // SQLite copy without remote mode.
        settings.RemoteAuthorityMode = remote;
        settings.UseSqliteDatabases = !remote;
        // Each test has its own site, so this is the site's only query and the tests can find it
        // with Single.
        _site.Settings.Cached.ConnectionDataQueries.Add(new ConnectionDataQuery { Id = Guid.NewGuid(), Name = "colour", Query = query });
        // The cache folder lies under the site root, so any local copy of the table is removed
        // when the site is disposed.
        var integration = new AuthorityServerService(_site.Settings, NullLogger<AuthorityServerService>.Instance)
        {
            CacheFolder = Path.Combine(_site.Root, "authority")
        };
        return new AuthorityQueryService(NullLogger<AuthorityQueryService>.Instance, _site.Settings, integration);
    }

    private static FilterContextBuilder form(string code) =>
        new FilterContextBuilderFactory().Default().AddMember(new FilterObjectData("fields", [new FilterPrimitive<string>("code", code)]));

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task A_data_query_is_answered_from_the_authority_servers_lookup_table(bool remote)
    {
        var table = await colours();
        // In the interpolated string each doubled brace yields one brace, so the query carries the
        // placeholder {{fields["code"]}}. Filled with B from the form, it selects Blue.
        var queries = await service($"SELECT Name FROM {table} WHERE Code = {{{{fields[\"code\"]}}}}", remote);

        var result = await queries.ExecuteQuery(_site.Settings.Cached.ConnectionDataQueries.Single().Id, form("B"));

        Assert.Equal("Blue", Assert.Single(result.Rows.Cast<System.Data.DataRow>())["Name"]);
    }

    [Fact]
    public async Task A_query_naming_no_lookup_table_is_refused()
    {
        // A table exists on the server, so the refusal comes from the unknown table name and not
        // from an empty server.
        await colours();
        var queries = await service("SELECT Name FROM Nowhere WHERE Code = {{fields[\"code\"]}}", remote: true);

        await Assert.ThrowsAsync<KeyNotFoundException>(() =>
            queries.ExecuteQuery(_site.Settings.Cached.ConnectionDataQueries.Single().Id, form("B")));
    }
}
