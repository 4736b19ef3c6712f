/*
 * Drives the forms management requests through MediatR as named users and checks what each user
 * gets back or is refused. InitializeAsync creates one temporary folder holding a SQLite event
 * store, a SQLite read model and a filesystem form store, then builds a service provider whose
 * handlers share them. The repository's bus hands published domain events to the read-model
 * projector on commit, so a created form shows up in the read model and in the page summary. Every
 * request runs in a fresh scope whose CurrentUser principal is set before the mediator is
 * resolved, and IPrincipal is taken from it. Rights come from the page's allowed users: jo manages
 * the page, sam is a plain user and al is not listed.
 */
using System.IO.Abstractions;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.API.Contracts.Shared.Metadata;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Management.Requests;
using PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.App.Forms.API.Requests.Templates;
using PriraTor.WebApps.App.Forms.API.UserManagement;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.Authorization.Executors;
using PriraTor.WebApps.App.Forms.Authorization.Providers;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Sqlite;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.Infrastructure;
using PriraTor.WebApps.Forms.ReadModel;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace WebApps.Admin.Tests.FormsApi;

/// <summary>
/// The forms app's management API (021) as the web app joins it: its request handlers through MediatR,
/// the forms commands (051) over the SQLite event store, the read model fed from the committed events,
/// the filesystem form store (053) and the forms page authorization (022).
/// </summary>
public sealed class FormsManagementTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test gets its own event
    /// store, read model and form files, and DisposeAsync removes them.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"forms-api-{Guid.NewGuid():N}");
    private readonly SettingsModel _settings = new();
    private FormsReadContext _readContext;
    private IFormStorageRepository _formStorage;
    private ServiceProvider _services;

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(_root);
        // The page needs sign-in, so the tests rely on the listed users alone: jo as Manager, sam
        // as User, and al, who is absent and so holds no right.
        var page = new DFAPage { Id = "leave", Name = "Leave", Enabled = true, RequiresAuthentication = true };
        page.Permissions.AllowedUsers.Add(new() { UserName = "jo", Permission = PermissionLevel.Manager });
        page.Permissions.AllowedUsers.Add(new() { UserName = "sam", Permission = PermissionLevel.User });
        page.ControlPanelSettings.UserEnabled = true;
        _settings.AppPages.Add(page);

        var events = Path.Combine(_root, "events.db3");
        await new SqliteEventBootstrapper(events).Bootstrap(CancellationToken.None);
        var storage = new SqliteEventStorage<IDomainEvent>(events);
        // Pooling is off so that no pooled connection keeps forms.db open once the context is
        // disposed, which would stop the folder from being deleted.
        var read = $"Data Source={Path.Combine(_root, "forms.db")};pooling=false;";
        _readContext = new FormsSqliteReadContext(new DbContextOptionsBuilder().UseSqlite(read).Options);
        var projector = new FormsSqliteReadProjector(read, storage, _readContext);
        await projector.Bootstrap(CancellationToken.None);
        var identityMap = new IdentityMap<IDomainEvent>();
        // ProjectingBus is what carries the forms' events to the projector; without it the
        // read-model row and the summary count checked in the first test would stay empty.
        var repository = new Repository<IDomainEvent>(new EventStoreUnitOfWork<IDomainEvent>(new ProjectingBus(projector), storage, identityMap), identityMap);
        _formStorage = new FilesystemFormStorageRepository(new FileSystem(), Path.Combine(_root, "forms"));

        var services = new ServiceCollection();
        // Handlers are registered from both the assembly holding TokenGenerator and the one
        // holding CreateFormRequestHandler, so requests defined in either are answered.
        services.AddMediatR(c => c.RegisterServicesFromAssemblies(typeof(TokenGenerator).Assembly, typeof(CreateFormRequestHandler).Assembly));
        services.AddSingleton<IRepository<IDomainEvent>>(repository);
        services.AddSingleton(_readContext);
        services.AddSingleton(_formStorage);
        services.AddTransient<TokenGenerator>();
        services.AddSingleton<ILoggerFactory>(NullLoggerFactory.Instance);
        // The open generic registration lets any handler that asks for ILogger<T> resolve, and all
        // loggers come from the null factory, so nothing is written.
        services.AddTransient(typeof(ILogger<>), typeof(Logger<>));
        services.AddSingleton(Authorization());
        services.AddSingleton<IPageManagementService>(new LegacyPageManagementService(_settings));
        services.AddSingleton<IPageLocator<IFormsPage>, FormsPageLocator>();
        services.AddSingleton<IPageLocator, PageLocator>();
        services.AddSingleton(_settings);
        // Not reached on the refused paths tested here: each handler refuses before it stores or reads.
        services.AddSingleton<IFormTemplateService>(_ => null!);
        services.AddSingleton<ISessionService>(_ => null!);
        services.AddScoped<CurrentUser>();
        // CurrentUser is scoped, so IPrincipal yields the principal that the scope's CurrentUser
        // holds when a handler in that scope first asks for it.
        services.AddScoped<IPrincipal>(sp => sp.GetRequiredService<CurrentUser>().Principal);
        _services = services.BuildServiceProvider();
    }

    public async Task DisposeAsync()
    {
        await _services.DisposeAsync();
        // The provider does not dispose instances it was handed, so the read context is disposed
        // here; the pools are cleared before the folder is deleted.
        await _readContext.DisposeAsync();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task A_manager_creates_a_form_with_its_data_which_is_stored_and_counted_on_the_page()
    {
        var payload = new CreateSessionPayload
        {
            NotificationAddress = "sam@example.test",
            Metadata = [new SingleMetadataModel { Id = "leaveType", Name = "Leave type", Value = "Annual leave" }]
        };

        var created = await Send("jo", new CreateFormRequest("leave", payload));

        Assert.Equal("leave", created.PageId);
        Assert.False(string.IsNullOrEmpty(created.Token));
        var stored = await _formStorage.GetForm(created.SavedId, "leave");
        Assert.Equal("Annual leave", Assert.IsType<SingleMetadataItem>(stored.Metadata["leaveType"]).Value);
        // The row exists only because the committed events were projected, and its Email is the
        // payload's NotificationAddress.
        var row = await _readContext.Forms.AsNoTracking().SingleAsync(f => f.Id == created.SavedId);
        Assert.Equal("sam@example.test", row.Email);

        var summary = await Send("jo", new GetSummaryRequest("leave", Principal("jo")));
        Assert.Equal(1, summary.Active);
    }

    [Fact]
    public async Task A_form_that_does_not_exist_is_not_found()
    {
        var missing = await Assert.ThrowsAsync<HttpResponseException>(() => Send("jo", new GetFormRequest(Guid.NewGuid())));

        Assert.Equal(404, missing.Status);
    }

    [Fact]
    public async Task A_user_without_the_page_right_is_refused_with_403()
    {
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() =>
            Send("al", new CreateFormRequest("leave", new CreateSessionPayload())));

        Assert.Equal(403, refused.Status);
        // The read model is still empty, so the refusal came before anything was recorded.
        Assert.Empty(_readContext.Forms);
    }

    [Fact]
    public async Task The_forms_pages_listed_are_those_the_user_may_view()
    {
        Assert.Equal(["leave"], (await Send("jo", new GetFormsPages())).Select(p => p.Id));
        Assert.Empty(await Send("al", new GetFormsPages()));
    }

    [Fact]
    public async Task A_forms_page_is_not_shown_to_a_user_who_may_not_view_it()
    {
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Send("al", new GetFormsPage("leave", Principal("al"))));
    }

    [Fact]
    public async Task A_template_is_not_deleted_by_a_user_who_may_not_create_forms_on_the_page()
    {
        // sam holds only User on the page, which falls short of what this request checks, so the
        // handler answers with 403.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() =>
            Send("sam", new PriraTor.WebApps.App.Forms.API.Requests.Templates.DeleteTemplateRequest("leave", Guid.NewGuid())));

        Assert.Equal(403, refused.Status);
    }

    [Fact]
    public async Task A_form_that_is_not_the_users_own_is_not_found_for_cloning()
    {
        // A random id is no form of sam's, and this handler reports that with KeyNotFoundException
        // rather than an HTTP status.
        await Assert.ThrowsAsync<KeyNotFoundException>(() => Send("sam", new CloneUserFormRequest("leave", Guid.NewGuid())));
    }

    [Fact]
    public async Task The_status_of_a_form_on_a_page_that_needs_sign_in_is_refused_to_an_anonymous_caller()
    {
        // Built by hand rather than through Send, because Principal always gives an identity with
        // an authentication type, which makes the caller authenticated.
        using var scope = _services.CreateScope();
        // A ClaimsIdentity without an authentication type is not authenticated, so the caller
        // counts as anonymous on a page that needs sign-in.
        scope.ServiceProvider.GetRequiredService<CurrentUser>().Principal = new ClaimsPrincipal(new ClaimsIdentity());

        await Assert.ThrowsAsync<UnauthorizedAccessException>(() =>
            scope.ServiceProvider.GetRequiredService<IMediator>().Send(new GetFormStatusRequest("leave", Guid.NewGuid(), null)));
    }

    /// <summary>
    /// The principal is set before the mediator resolves the handler, and the result is awaited
    /// inside the using so the scope outlives the handler's work.
    /// </summary>
    private async Task<T> Send<T>(string user, IRequest<T> request)
    {
        using var scope = _services.CreateScope();
        scope.ServiceProvider.GetRequiredService<CurrentUser>().Principal = Principal(user);
        return await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    private async Task Send(string user, IRequest request)
    {
        using var scope = _services.CreateScope();
        scope.ServiceProvider.GetRequiredService<CurrentUser>().Principal = Principal(user);
        await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    private static ClaimsPrincipal Principal(string user) =>
        new(new ClaimsIdentity([new Claim(ClaimTypes.Name, user)], "test"));

    /// <summary>The forms page executors of 022 over the page's permissions, as the web app registers them.</summary>
    private IPermissionsService Authorization()
    {
        var permissions = new LegacyPermissionsRepository([new FormsPagePermissionProvider(new Lazy<SettingsModel>(_settings))]);
        // The factory lambdas read authz only when they are invoked, not when they are written, so
        // once the assignment completes they pass on the finished service.
        IPermissionsService authz = null;
        authz = new IntrospectivePermissionsService(new IPermissionExecutor[]
        {
            new FormsPageManagePermissionExecutor(() => new FormsPageManagePermissionExecutor.Instance(permissions, null, authz)),
            new FormsPageOverviewPermissionExecutor(() => new FormsPageOverviewPermissionExecutor.Instance(permissions, null, authz)),
            new FormsPageViewPermissionExecutor(() => new FormsPageViewPermissionExecutor.Instance(permissions, null))
        });
        return authz;
    }

    /// <summary>The signed-in user of a request scope.</summary>
    private sealed class CurrentUser
    {
        public IPrincipal Principal { get; set; }
    }

    /// <summary>Feeds the committed domain events to the read-model projector, as the web app's bus does.</summary>
    private sealed class ProjectingBus(IFormsProjector projector) : IBus
    {
        private readonly List<IDomainEvent> _pending = [];
        public void Publish(object message) { if (message is IDomainEvent e) _pending.Add(e); }
        public void Publish(IEnumerable<object> messages) { foreach (var m in messages) Publish(m); }
        public async Task Commit(CancellationToken ct = default, Guid? correlationId = null, Guid? causationId = null)
        {
            // The list is copied and emptied before the projector runs, so each batch is handed
            // over once and events published meanwhile wait for the next commit.
            var events = _pending.ToArray();
            _pending.Clear();
            await projector.Handle(events);
        }
        public void Rollback() => _pending.Clear();
    }
}
