/*
 * Tests the forms management and forms clean-up controllers against a forms setup built from real
 * parts. Domain events are stored in a SQLite event store. A bus feeds them to a projector that
 * writes the SQLite read model on commit. Output logs are files on disk, and page permissions come
 * from a settings model. InitializeAsync builds these in dependency order: the page and its
 * permissions, the event database, the read database and projector, the repository, then
 * authorization. Only after that does it register them with the MediatR handlers of three
 * assemblies under a principal with the page's manager user name. DisposeAsync releases the
 * services, the read context and the SQLite pools before deleting the temp folder.
 */
using System.IO.Abstractions;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.API.Controllers.Management.Forms;
using PriraTor.WebApps.Administration.API.Controllers.Management.Indexing;
using PriraTor.WebApps.Administration.API.Models.Management.Cleanup;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Management.Requests;
using PriraTor.WebApps.App.Forms.API.Management.Requests.Handlers;
using PriraTor.WebApps.App.Forms.Authorization.Executors;
using PriraTor.WebApps.App.Forms.Authorization.Providers;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.Bus;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Forms;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.EF.Sqlite;
using PriraTor.WebApps.Forms.Infrastructure;
using PriraTor.WebApps.Forms.ReadModel;
using PriraTor.WebApps.Forms.Sessions;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.Seedwork.API.TemporaryFiles;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's forms management (the form output log and retry, which it sends to the forms app's
/// handlers, 021) and the forms clean-up, through its controllers as the web app joins them: the forms commands
/// (051) over the SQLite event store, the read model fed from the committed events, the form output logs on
/// disk and the forms page authorization (022).
/// </summary>
public sealed class FormsAdministrationTests : IAsyncLifetime
{
    /// <summary>
    /// The path is only chosen here. The folder itself is created at the start of InitializeAsync.
    /// </summary>
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"admin-forms-{Guid.NewGuid():N}");
    private readonly SettingsModel _settings = new();
    /// <summary>
    /// These fields are set in InitializeAsync, which xUnit runs before each test, and released in
    /// DisposeAsync.
    /// </summary>
    private FormsReadContext _readContext;
    private FilesystemFormOutputRepository _outputs;
    private ServiceProvider _services;

    public async Task InitializeAsync()
    {
        Directory.CreateDirectory(_root);
        var page = new DFAPage { Id = "leave", Name = "Leave", Enabled = true };
        // The page grants Manager permission to the same user name as the principal registered
        // below, so the manage and view checks pass for the test user.
        page.Permissions.AllowedUsers.Add(new() { UserName = "jo", Permission = PermissionLevel.Manager });
        _settings.AppPages.Add(page);

        var events = Path.Combine(_root, "events.db3");
        // The event database is bootstrapped before SqliteEventStorage and the projector use it.
        await new SqliteEventBootstrapper(events).Bootstrap(CancellationToken.None);
        var storage = new SqliteEventStorage<IDomainEvent>(events);
        // Pooling is turned off for the read database, so its file is not held open by idle pooled
        // connections when the folder is deleted.
        var read = $"Data Source={Path.Combine(_root, "forms.db")};pooling=false;";
        _readContext = new FormsSqliteReadContext(new DbContextOptionsBuilder().UseSqlite(read).Options);
        var projector = new FormsSqliteReadProjector(read, storage, _readContext);
        // Bootstrap prepares the read database before any events are projected into it.
        await projector.Bootstrap(CancellationToken.None);
        var identityMap = new IdentityMap<IDomainEvent>();
        // The same identity map is given to the unit of work and to the repository. Committing the
        // unit of work hands the new events to ProjectingBus, which projects them into the read
        // model.
        var repository = new Repository<IDomainEvent>(new EventStoreUnitOfWork<IDomainEvent>(new ProjectingBus(projector), storage, identityMap), identityMap);
        _outputs = new FilesystemFormOutputRepository(Path.Combine(_root, "outputs"), new FileSystem());

        var permissions = new LegacyPermissionsRepository([new FormsPagePermissionProvider(new Lazy<SettingsModel>(_settings))]);
        // authz is declared first as null so that the manage executor's factory lambda can capture
        // the variable. The lambda only reads it when an Instance is made, which happens after the
        // assignment below has finished.
        IPermissionsService authz = null;
        authz = new IntrospectivePermissionsService(new IPermissionExecutor[]
        {
            new FormsPageManagePermissionExecutor(() => new FormsPageManagePermissionExecutor.Instance(permissions, null, authz)),
            new FormsPageViewPermissionExecutor(() => new FormsPageViewPermissionExecutor.Instance(permissions, null))
        });

        _services = new ServiceCollection()
            .AddMediatR(c => c.RegisterServicesFromAssemblies(typeof(TokenGenerator).Assembly, typeof(CreateFormRequestHandler).Assembly,
                typeof(AdministrationFormsController).Assembly))
            .AddSingleton<IRepository<IDomainEvent>>(repository)
            .AddSingleton(_readContext)
            .AddSingleton<IFormStorageRepository>(new FilesystemFormStorageRepository(new FileSystem(), Path.Combine(_root, "forms")))
            .AddSingleton<IFormOutputRepository>(_outputs)
            .AddSingleton<ITemporaryFileFactory, TemporaryFileFactory>()
            .AddTransient<TokenGenerator>()
            .AddSingleton<ILoggerFactory>(NullLoggerFactory.Instance)
            .AddTransient(typeof(ILogger<>), typeof(Logger<>))
            .AddSingleton(authz)
            .AddSingleton<IPageManagementService>(new LegacyPageManagementService(_settings))
            .AddSingleton<IPageLocator<IFormsPage>, FormsPageLocator>()
            .AddSingleton<IPageLocator, PageLocator>()
            .AddSingleton(_settings)
            .AddSingleton<IPrincipal>(new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.Name, "jo")], "test")))
            .BuildServiceProvider();
    }

    public async Task DisposeAsync()
    {
        // Disposal order matters for deletion: the provider and the read context release their
        // connections, the pools are cleared, and only then is the folder removed.
        await _services.DisposeAsync();
        await _readContext.DisposeAsync();
        Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
        Directory.Delete(_root, true);
    }

    private IMediator mediator => _services.GetRequiredService<IMediator>();

    [Fact]
    public async Task A_form_outputs_log_is_downloaded_and_retrying_an_output_the_form_does_not_have_is_not_found()
    {
        var (formId, outputId) = (Guid.NewGuid(), Guid.NewGuid());
        // As the output logger does: the log is made before it is written to.
        _outputs.CreateLog("leave", formId, outputId);
        // The log line is written after CreateLog, and the downloaded file below is expected to
        // hold only this line.
        await _outputs.Log("leave", formId, outputId, "Sent to the archive folder");
        var forms = new AdministrationFormsController(mediator);

        var log = Assert.IsType<FileStreamResult>(await forms.GetFormOutputLog("leave", formId, outputId, default));

        // The download name is built from the output id, in the form formOutput-{outputId}.log.
        Assert.Equal($"formOutput-{outputId}.log", log.FileDownloadName);
        using (var reader = new StreamReader(log.FileStream))
            Assert.Equal("Sent to the archive folder", (await reader.ReadToEndAsync()).Trim());
        // No form was ever created with these ids, so the retry handler throws
        // KeyNotFoundException instead of returning a result.
        await Assert.ThrowsAsync<KeyNotFoundException>(() => forms.RetryFormOutput("leave", formId, outputId, default));
    }

    [Fact]
    public async Task The_forms_older_than_a_date_are_counted_and_cleaned_up_through_the_forms_delete()
    {
        // Both forms are created through the forms app's handler. The unit of work's commit
        // projects their events into the read model that the clean-up counts from.
        var first = await mediator.Send(new CreateFormRequest("leave", new CreateSessionPayload()));
        var second = await mediator.Send(new CreateFormRequest("leave", new CreateSessionPayload()));
        var cleanup = new AdministrationFormsCleanupController(mediator);
        // Dates are passed as yyyy-MM-dd strings. A cutoff of tomorrow covers both forms created
        // just now, while a cutoff of yesterday covers neither, which gives the expected counts 0
        // and 2.
        var tomorrow = DateTime.UtcNow.AddDays(1).ToString("yyyy-MM-dd");

        var none = Assert.IsType<OkObjectResult>(await cleanup.CheckCleanCount(DateTime.UtcNow.AddDays(-1).ToString("yyyy-MM-dd"))).Value;
        var both = Assert.IsType<OkObjectResult>(await cleanup.CheckCleanCount(tomorrow)).Value;
        // The assertions after this call expect the clean-up to have finished by the time the call
        // returns.
        await cleanup.StartFormsClean(tomorrow);

        Assert.Equal((0, 2), ((int)none!, (int)both!));
        // AsNoTracking makes the query read the current rows from the database rather than
        // entities already tracked by this context.
        var statuses = await _readContext.Forms.AsNoTracking().Where(f => f.Id == first.SavedId || f.Id == second.SavedId).Select(f => f.Status).ToListAsync();
        Assert.Equal([FormStatusEnum.Deleted, FormStatusEnum.Deleted], statuses);
        Assert.False(Assert.IsType<CleanupRunningResponse>(Assert.IsType<OkObjectResult>(await cleanup.CleanupRunningInfo()).Value).IsRunning);
        // A date string that cannot be parsed is rejected with an HttpResponseException.
        await Assert.ThrowsAsync<PriraTor.WebApps.Seedwork.API.ErrorHandling.HttpResponseException>(() => cleanup.CheckCleanCount("not a date"));
    }

    /// <summary>Feeds the committed domain events to the read-model projector, as the web app's bus does.</summary>
    private sealed class ProjectingBus(IFormsProjector projector) : IBus
    {
        /// <summary>
        /// Events are held here until Commit. Messages that are not domain events are dropped.
        /// </summary>
        private readonly List<IDomainEvent> _pending = [];
        public void Publish(object message) { if (message is IDomainEvent e) _pending.Add(e); }
        public void Publish(IEnumerable<object> messages) { foreach (var m in messages) Publish(m); }
        public async Task Commit(CancellationToken ct = default, Guid? correlationId = null, Guid? causationId = null)
        {
            // The pending list is copied and cleared before projecting, so each batch is handed to
            // the projector only once.
            var events = _pending.ToArray();
            _pending.Clear();
            await projector.Handle(events);
        }
        /// <summary>
        /// Rollback drops the pending events without projecting them.
        /// </summary>
        public void Rollback() => _pending.Clear();
    }
}
