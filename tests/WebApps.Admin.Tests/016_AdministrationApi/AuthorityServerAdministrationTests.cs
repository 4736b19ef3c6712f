/*
 * Tests the authority-server administration controller through its MediatR handlers against a
 * shared running authority server fixture. The constructor points a temporary SettingsManager at
 * the fixture's address and API key. It then builds a small service provider in which the handlers
 * and AuthorityServerService share that same SettingsManager instance. The first test seeds a
 * table through the server's own admin HTTP API and reads it back through the controller. The
 * second test checks that the API key stays on the server side while the other connection settings
 * are saved to the settings file.
 */
using System.IO.Abstractions;
using System.Net.Http.Json;
using System.Text.Json;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.API.Controllers.Integrations;
using PriraTor.WebApps.Administration.API.Models.Integrations.AuthorityServer.Models;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Integrations.AuthorityServer;
using WebApps.Integrations.Tests.AuthorityQuery;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's authority-server pages (AdministrationAuthorityServerController) through their
/// handlers and the web app's authority-server integration, against the authority server of part 155 started on
/// 127.0.0.1 with a lookup table made for the test.
/// </summary>
public sealed class AuthorityServerAdministrationTests : IClassFixture<AuthorityServer>, IDisposable
{
    private readonly AuthorityServer _server;
    /// <summary>
    /// Each test gets a new instance of the class, so each test has its own temp folder, settings
    /// file and cache folder. The authority server fixture is shared by every test in the class.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("admin-authority-").FullName;
    private readonly SettingsManager _settings;
    private readonly ServiceProvider _services;

    public AuthorityServerAdministrationTests(AuthorityServer server)
    {
        _server = server;
        _settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), new FileSystem(), null);
        // Only the cached settings object is changed here. The handlers and the service see these
        // values because they are given this same SettingsManager instance.
        var authority = _settings.Cached.AuthorityServerSettings;
        (authority.Enabled, authority.Url, authority.ApiKey, authority.UseSqliteDatabases) = (true, server.BaseAddress.ToString(), AuthorityServer.ApiKey, true);
        _services = new ServiceCollection()
            .AddSingleton(_settings)
            .AddSingleton<IAuthorityServerService>(new AuthorityServerService(_settings, NullLogger<AuthorityServerService>.Instance)
            {
                CacheFolder = Path.Combine(_root, "authority")
            })
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationAuthorityServerController).Assembly))
            .BuildServiceProvider();
    }

    public void Dispose()
    {
        _services.Dispose();
        // Pooled SQLite connections can keep database files open, and Directory.Delete would then
        // fail. Clearing the pools first closes them.
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Asserts that the action returned a 200 OkObjectResult whose Value is exactly of type T (not
    /// a subclass), and returns that value.
    /// </summary>
    private static T ok<T>(IActionResult result) => Assert.IsType<T>(Assert.IsType<OkObjectResult>(result).Value);

    [Fact]
    public async Task The_servers_tables_and_a_tables_rows_are_shown_and_a_select_all_query_is_made_for_it()
    {
        var admin = await _server.AdminAsync();
        // The server is shared across tests, so the table name is made unique: "Colours" plus the
        // first 9 hex digits of a new GUID, cut to 16 characters.
        var name = $"Colours{Guid.NewGuid():N}"[..16];
        var created = await (await admin.PostAsJsonAsync("api/v1/tables", new { tableName = name, columns = Array.Empty<object>() })).Content.ReadFromJsonAsync<JsonElement>();
        // The create response wraps the new table under "result". Its id is the route key for the
        // column, upload and controller calls below.
        var id = created.GetProperty("result").GetProperty("id").GetInt32();
        foreach (var column in new[] { "Code", "Name" })
            (await admin.PostAsJsonAsync($"api/v1/tables/{id}/columns", new { columnName = column, columnType = "string", required = false, unique = false, defaultValue = "" })).EnsureSuccessStatusCode();
        (await admin.PostAsync($"api/v1/tables/{id}/Upload", new StringContent("Code,Name\nR,Red\nB,Blue\n"))).EnsureSuccessStatusCode();
        var authority = new AdministrationAuthorityServerController(_services.GetRequiredService<IMediator>(), NullLogger<AdministrationAuthorityServerController>.Instance);

        var tables = ok<AuthorityServerTablesResponse>(await authority.GetTables(default));
        var data = ok<AuthorityServerTableDataResponse>(await authority.GetTableData(id, default));
        var query = ok<CreateAuthorityQueryResponse>(await authority.CreateDataQueryForTable(id, default));
        var info = ok<AuthorityServerInfo>(await authority.GetServerInfo(default));

        var table = Assert.Single(tables.Tables, t => t.TableName == name);
        Assert.Equal(id, table.Id);
        Assert.Equal(["Code", "Name"], table.Columns.Select(c => c.ColumnName));
        Assert.Equal(_server.BaseAddress.ToString().TrimEnd('/') + "/#/tables", tables.EditUrl);
        Assert.Equal(["Code", "Name"], data.Columns);
        Assert.Equal(["Red", "Blue"], data.Rows.Select(r => r["Name"]));
        Assert.True(query.Success);
        // The generated query is stored in the settings' ConnectionDataQueries under the returned
        // id. It lists the columns in table order, with the From clause on a second line after a
        // CRLF.
        Assert.Equal($"Select Code,Name\r\nFrom {name}", _settings.Cached.ConnectionDataQueries.Single(q => q.Id == query.Id).Query);
        Assert.False(string.IsNullOrEmpty(info.ProductName));
        Assert.NotNull(ok<AuthorityServerCountersResponse>(await authority.GetIDCounters(default)).Counters);
    }

    [Fact]
    public async Task The_connection_settings_are_shown_without_the_api_key_and_saved_back_keep_it()
    {
        var authority = new AdministrationAuthorityServerController(_services.GetRequiredService<IMediator>(), NullLogger<AdministrationAuthorityServerController>.Instance);

        var shown = ok<AuthorityServerConfiguration>(await authority.GetServerConfiguration());
        Assert.Equal((true, _server.BaseAddress.ToString()), (shown.Enabled, shown.Url));
        // The API key set in the constructor is held back from the configuration that is sent out.
        Assert.Null(shown.ApiKey);

        shown.ClientID = "web-app";
        // The configuration is sent back with a null ApiKey, and the update's response again
        // leaves the key out.
        Assert.Null(ok<AuthorityServerConfiguration>(await authority.UpdateServerConfiguration(shown, default)).ApiKey);
        // A new SettingsManager rereads the file from disk. This proves that the update was saved
        // and that the null key in the request did not replace the stored key.
        var stored = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), new FileSystem(), null).Cached.AuthorityServerSettings;
        Assert.Equal(("web-app", AuthorityServer.ApiKey), (stored.ClientID, stored.ApiKey));
    }
}
