/*
 * Checks that a BRILELIN login check sends the connection settings as they were edited, not as
 * they were stored. The check covers an instance the integration service already holds and one it
 * has never seen. InitializeAsync starts a local integration service server with one "records"
 * type and opens an in-memory SQLite database for profiles. It also builds settings in a temporary
 * folder and wires a service provider from which MediatR resolves the controller assembly's
 * handlers. The test calls the controller, which sends to the mediator, and then reads the login
 * checks the server recorded in the order they arrived. DisposeAsync releases the provider,
 * server, client, connection and folder.
 */
using System.IO.Abstractions;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.API.Controllers;
using PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Integrations.BRILELIN;
using PriraTor.WebApps.Session;
using PriraTor.WebApps.Util.Query;
using PriraTor.WebApps.Util.Query.ConnectionStringService;
using Stubs.IntegrationServicesApi;
using IntegrationType = PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN.IntegrationType;
using InstanceSetting = PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN.InstanceSetting;
using SettingValue = PriraTor.IntegrationServices.Client.SettingValue;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's BRILELIN login check (its BRILELIN integrations controller) through its request handler,
/// over 065's repository and provider factory as 089's BrilelinModule registers them and the stand-in of the
/// integration service on 127.0.0.1.
/// </summary>
public sealed class BrilelinLoginTests : IAsyncLifetime
{
    /// <summary>
    /// The temporary folder holds the settings file, its backup and the encryption key file, and
    /// DisposeAsync deletes it recursively.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("admin-brilelin-").FullName;
    /// <summary>
    /// A SQLite ":memory:" database exists only while this connection stays open. The connection is
    /// therefore kept for the whole test and closed only in DisposeAsync.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly HttpClient _http = new();
    /// <summary>
    /// Both fields are set in InitializeAsync, which xUnit runs through IAsyncLifetime before the
    /// test, so the null! values are never read.
    /// </summary>
    private IntegrationServicesServer _server = null!;
    private ServiceProvider _services = null!;

    public async Task InitializeAsync()
    {
        _server = await IntegrationServicesServer.StartAsync();
        // The type id "records" and the setting id "folder" are the ones that both instances in
        // the test use.
        _server.Types.Add(new("records", new ActionInfo { Id = "upload-1", Name = "File to folder" }, [],
            [new Setting { Id = "folder", SettingEditor = SettingEditors.Text }]));
        // The connection is opened before EF Core sees it. Otherwise EF Core would open and close
        // it per operation, and each close would discard the in-memory schema that EnsureCreated
        // builds.
        _connection.Open();
        var storage = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        storage.Database.EnsureCreated();
        var fileSystem = new FileSystem();
        var settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), fileSystem, null);
        var client = new IntegrationServicesClient(_server.BaseUrl, _http);
        // The repository and the factory's lazy wrappers hand out these same client and repository
        // objects, so every path talks to the one server at _server.BaseUrl.
        var repository = new IntegrationsRepository(client);
        // The principal carries the NameIdentifier "admin". Every service is registered as a
        // ready-made singleton except the connection string service, which the container builds.
        _services = new ServiceCollection()
            .AddSingleton(settings)
            .AddSingleton(settings.Cached)
            .AddSingleton(repository)
            .AddSingleton(new IntegrationProviderFactory(settings, new(() => repository), new(() => client)))
            .AddSingleton<IEncryptionHelper>(new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key.bin")))
            .AddSingleton<IConnectionStringService, ConnectionStringService>()
            .AddSingleton<IProfileService>(new ProfileService(storage, new NoPermissionCache(), settings.Cached,
                new ProfileUserDefinedService(storage, settings.Cached)))
            .AddSingleton<IPrincipal>(new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, "admin")], "test")))
            .AddSingleton<ISessionAccessor>(new ContextSessionAccessor(new HttpContextAccessor(), null!))
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationIntegrationsBrilelinController).Assembly))
            .BuildServiceProvider();
    }

    /// <summary>
    /// The provider is disposed first so that its singletons are released before the server, HTTP
    /// client and SQLite connection they use are shut down.
    /// </summary>
    public async Task DisposeAsync()
    {
        await _services.DisposeAsync();
        await _server.DisposeAsync();
        _http.Dispose();
        _connection.Dispose();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task A_login_is_checked_with_the_settings_as_edited_for_a_saved_instance_and_an_unsaved_one()
    {
        // The server knows this id with the stored folder "/Inbox", which the edited value
        // "/Archive" must override.
        var saved = Guid.NewGuid();
        _server.Integrations.Add(new IntegrationDescription { Id = saved, TypeId = "records", Name = "Records", Settings = [new SettingValue { Id = "folder", Value = "/Inbox" }] });
        var brilelin = new AdministrationIntegrationsBrilelinController(_services.GetRequiredService<IMediator>());
        // The edited instance carries only the "folder" setting, so every login request should
        // hold exactly one connection setting.
        IntegrationInstance edited(Guid id, string folder) => new()
        {
            Id = id, Name = "Records", Description = "", Type = new IntegrationType { Id = "records" },
            ConnectionSettings = [new InstanceSetting { Id = "folder", Value = folder }]
        };

        // Assert.IsType fails the test unless the controller answered 200 with an object, and only
        // then is the value cast to the login response.
        var checks = new[]
        {
            (CheckIntegrationLoginResponse)Assert.IsType<OkObjectResult>(await brilelin.CheckIntegrationLogin(edited(saved, "/Archive"))).Value!,
            (CheckIntegrationLoginResponse)Assert.IsType<OkObjectResult>(await brilelin.CheckIntegrationLogin(edited(Guid.NewGuid(), "/New"))).Value!
        };

        Assert.All(checks, check => Assert.True(check.Success));
        // AuthChecks keeps the order of the calls, and Assert.Single requires one setting per
        // request. "/Archive" then "/New" shows that both edited values reached the server and
        // that the stored "/Inbox" did not.
        Assert.Equal(["/Archive", "/New"], _server.AuthChecks.Select(check => Assert.Single(check.Request.ConnectionSettings).Value));
    }

    /// <summary>
    /// ProfileService needs a permission cache. This one hands back null permissions and makes
    /// every clear a no-op.
    /// </summary>
    private sealed class NoPermissionCache : IIndexingPermissionCache
    {
        public Task<IUserPermissions> GetOrAddPermissions(IPrincipal user, bool notificationPermission = false) => Task.FromResult<IUserPermissions>(null!);
        public Task ClearPermissions() => Task.CompletedTask;
        public Task ClearPermissionsForUser(string userId) => Task.CompletedTask;
        public Task ClearQueueTypePermissions(Guid queueTypeId, string queueName) => Task.CompletedTask;
    }
}
