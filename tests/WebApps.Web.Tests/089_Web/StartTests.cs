/*
 * Checks the started web host end to end: its stores exist after migration, and the sign-in page
 * and users API answer over HTTP through app.Client(). It also checks that the bus and the Quartz
 * scheduler run, and that an event committed by a repository reaches the indexing read model.
 * Users are made directly through the local-user handler in a child scope of the root Autofac
 * scope. Sign-in then goes over HTTP, and the tests rely on a client reusing the cookie its own
 * sign-in got. One test builds a separate Startup's services to check only the authentication
 * schemes.
 */
using System.Net;
using Autofac;
using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers;
using PriraTor.WebApps.Administration.API.Requests.Authentication.LocalUsers.Handlers;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using Quartz;

namespace WebApps.Web.Tests;

/// <summary>The web app started on 127.0.0.1 over a temporary folder: its stores, sign-in page, sign-in, API and background services.</summary>
[Collection("Web app")]
public class StartTests(WebApp app)
{
    [Fact]
    public async Task The_app_migrates_its_stores_and_serves_its_sign_in_page()
    {
        // Each store's path relative to App_Data/_internal; the path is the failure message.
        foreach (var store in new[] { "storage/storage.db3", "indexing/events.db3", "indexing/read.db3", "files/db.db3", "forms/events.db3", "forms/read.db3", "forms/processManager.db3" })
            Assert.True(File.Exists(Path.Combine(app.Folder, "App_Data", "_internal", store)), store);

        using var client = app.Client();
        var page = await client.GetAsync("/Account/LoginForms");
        Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        var html = await page.Content.ReadAsStringAsync();
        // The page must hold a posting form with a password field, the field name that signIn
        // posts.
        Assert.Contains("<form method=\"post\"", html);
        Assert.Contains("name=\"password\"", html);
    }

    [Fact]
    public async Task A_user_created_for_the_run_signs_in_and_a_wrong_password_is_refused()
    {
        // The user is created through the handler, not over HTTP, so no client is signed in yet.
        await createUser("run-user", "Run-Pass-1");

        using (var wrong = app.Client())
        {
            // A wrong password must answer 401 and set no authentication cookie. The same client
            // therefore stays unauthorised for the API.
            var refused = await signIn(wrong, "run-user", "not-the-password");
            Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
            Assert.DoesNotContain(refused.Headers, h => h.Key == "Set-Cookie" && h.Value.Any(v => v.StartsWith(".AspNetCore.Cookies")));
            Assert.Equal(HttpStatusCode.Unauthorized, (await search(wrong, "run-user")).StatusCode);
        }

        using var client = app.Client();
        var accepted = await signIn(client, "run-user", "Run-Pass-1");
        // A successful sign-in redirects to the root path, and the client keeps the cookie for the
        // search that follows.
        Assert.Equal(HttpStatusCode.Redirect, accepted.StatusCode);
        Assert.Equal("/", accepted.Headers.Location!.OriginalString);
        Assert.Equal(HttpStatusCode.OK, (await search(client, "run-user")).StatusCode);
    }

    [Fact]
    public async Task The_users_API_finds_the_local_users_for_a_signed_in_user()
    {
        await createUser("search-user", "Search-Pass-1");
        using var client = app.Client();
        // The same client is refused before sign-in and accepted after it, which shows the cookie
        // is what authorises it.
        Assert.Equal(HttpStatusCode.Unauthorized, (await search(client, "search-user")).StatusCode);
        await signIn(client, "search-user", "Search-Pass-1");

        var found = await search(client, "search-user");
        Assert.Equal(HttpStatusCode.OK, found.StatusCode);
        var body = await found.Content.ReadAsStringAsync();
        Assert.Contains("\"id\":\"search-user\"", body);
        // Searching on the prefix must not return a user whose name lacks it, such as run-user
        // made by another test in the shared app.
        Assert.DoesNotContain("run-user", (await (await search(client, "search-")).Content.ReadAsStringAsync()));
    }

    [Fact]
    public async Task The_bus_and_the_scheduler_run_in_the_background()
    {
        var bus = app.Host.Services.GetRequiredService<IBusControl>();
        Assert.Equal(BusHealthStatus.Healthy, bus.CheckHealth().Status);

        var scheduler = app.Host.Services.GetRequiredService<IScheduler>();
        Assert.True(scheduler.IsStarted);
        Assert.False(scheduler.IsShutdown);
        // The process-manager bootstraps of both apps put their restart jobs on it, to run once ten seconds after the start;
        // the scheduler runs them through the container (and then drops them).
        var restarts = new[] { new JobKey("indexingProcessRestart"), new JobKey("formsProcessRestart") };
        // Polls up to 300 times at 100 ms, at most 30 seconds, until neither one-shot restart job
        // exists any more.
        for (var waited = 0; waited < 300 && (await scheduler.CheckExists(restarts[0]) || await scheduler.CheckExists(restarts[1])); waited++)
            await Task.Delay(100);
        Assert.False(await scheduler.CheckExists(restarts[0]));
        Assert.False(await scheduler.CheckExists(restarts[1]));
        // At least the two restart runs have counted as executed jobs.
        Assert.True((await scheduler.GetMetaData()).NumberOfJobsExecuted >= 2);

        // The jobs that put themselves on again after each run are put on at the start, each with a trigger.
        foreach (var job in new[] { "thumbnailRendering", "indexingLogCleanup", "licenseSync", "runReports", "searchServiceIndex", "storageContextCleanup",
                     "indexingProjectionStreamer", "indexingProcessManagerStreamer", "formsProcessManagerStreamer" })
            Assert.True((await scheduler.GetTriggersOfJob(new JobKey(job))).Count > 0, job);

        // A run of the storage-context cleanup removes a sign-in log older than its 90 days.
        var old = new PriraTor.WebApps.Administration.Storage.Dto.Audit.UserLoginLog
            { Id = Guid.NewGuid(), Username = "old-user", Action = "Login", Status = "Success", LoginDateTime = DateTimeOffset.Now.AddDays(-91) };
        // The context is resolved from the root scope and disposed by the block, so the row is
        // saved before the trigger.
        await using (var storage = app.Host.Services.GetRequiredService<ILifetimeScope>().Resolve<PriraTor.WebApps.Administration.Storage.StorageContext>())
        {
            storage.UserLoginLogs.Add(old);
            await storage.SaveChangesAsync();
        }
        // The cleanup is triggered now rather than waiting for its schedule.
        await scheduler.TriggerJob(new JobKey("storageContextCleanup"));
        var kept = true;
        // Up to 100 polls of 100 ms, about ten seconds. Each poll uses a new context, so it reads
        // the row's current state.
        for (var waited = 0; waited < 100 && kept; waited++)
        {
            await Task.Delay(100);
            await using var storage = app.Host.Services.GetRequiredService<ILifetimeScope>().Resolve<PriraTor.WebApps.Administration.Storage.StorageContext>();
            kept = await Microsoft.EntityFrameworkCore.EntityFrameworkQueryableExtensions.AnyAsync(storage.UserLoginLogs, l => l.Id == old.Id);
        }
        Assert.False(kept);
    }

    [Fact]
    public async Task An_event_stored_by_a_unit_of_work_reaches_the_read_model_over_the_bus()
    {
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        Guid itemId;
        await using (var scope = root.BeginLifetimeScope())
        {
            // The queue and the item go into one repository and are committed as one unit of work;
            // the item refers to the queue's id.
            var repository = scope.Resolve<IRepository<IDomainEvent>>();
            var queue = PriraTor.WebApps.Indexing.Domain.Queue.Queue.Create(Guid.NewGuid(), "Invoices");
            var item = Item.Create(queue.Id, Guid.NewGuid(), "run-user", "scan.pdf", 10);
            repository.Add(queue);
            repository.Add(item);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            itemId = item.Id;
        }

        // The read denormaliser projects the stored events when the bus hands it one.
        for (var waited = 0; waited < 100; waited++)
        {
            await using var scope = root.BeginLifetimeScope();
            // A new scope on every poll, so each check reads the read model afresh.
            if (scope.Resolve<IndexingReadContext>().Items.Any(i => i.Id == itemId))
                return;
            await Task.Delay(100);
        }
        // Reached only when all 100 polls, about ten seconds, missed the item.
        Assert.Fail("The item never reached the read model");
    }

    [Fact]
    public async Task A_cookie_provider_beside_another_one_registers_the_cookie_scheme_once_as_the_default()
    {
        var logger = Serilog.Log.Logger;
        try
        {
            // The cookie provider is enabled beside each other provider in turn.
            foreach (var other in new[] { "Negotiate", "OpenIdConnect" })
            {
                var services = new ServiceCollection();
                // Startup gets in-memory configuration that points at the shared app's folder.
                // Only ConfigureServices runs, and nothing is hosted or started.
                new PriraTor.WebApps.Web.Startup(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
                {
                    ["EnvironmentDirectory:Path"] = app.Folder, ["Authentication:Providers:Cookie:Enabled"] = "true", [$"Authentication:Providers:{other}:Enabled"] = "true"
                }).Build(), new Microsoft.Extensions.Hosting.Internal.HostingEnvironment()).ConfigureServices(services);
                await using var provider = services.BuildServiceProvider();
                var schemes = provider.GetRequiredService<Microsoft.AspNetCore.Authentication.IAuthenticationSchemeProvider>();
                // The default authenticate scheme must be Cookies when another provider is enabled
                // as well.
                Assert.Equal("Cookies", (await schemes.GetDefaultAuthenticateSchemeAsync())?.Name);
            }
        }
        finally
        {
            // The start configures the global logger; the shared app's stays.
            Serilog.Log.Logger = logger;
        }
    }

    /// <summary>
    /// Calls the create-local-user handler directly, with its dependencies resolved from a child
    /// scope, so no HTTP call or sign-in is needed first.
    /// </summary>
    private async Task createUser(string userName, string password)
    {
        var services = app.Host.Services.GetRequiredService<ILifetimeScope>();
        await using var scope = services.BeginLifetimeScope();
        await new CreateLocalUserHandler.Handler(scope.Resolve<SettingsManager>(), scope.Resolve<IEncryptionHelper>(),
                scope.Resolve<IProfileService>(), scope.Resolve<IProfileUserDefinedService>())
            .Handle(new CreateLocalUserRequest(new LocalUser { UserName = userName, Password = password, DisplayName = userName, EmailAddress = $"{userName}@example.com" }), CancellationToken.None);
    }

    /// <summary>
    /// The term is put into the JSON by string formatting, so it must not contain quotes or
    /// backslashes.
    /// </summary>
    private static Task<HttpResponseMessage> search(HttpClient client, string term) =>
        client.PostAsync("/api/users/search", new StringContent($"{{\"term\":\"{term}\"}}", System.Text.Encoding.UTF8, "application/json"));

    /// <summary>
    /// Posts the username and password as form fields to the same path that serves the sign-in
    /// page.
    /// </summary>
    private static Task<HttpResponseMessage> signIn(HttpClient client, string userName, string password) =>
        client.PostAsync("/Account/LoginForms", new FormUrlEncodedContent(new Dictionary<string, string> { ["username"] = userName, ["password"] = password }));
}
