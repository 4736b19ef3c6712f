/*
 * Test harness that runs one custom action on an indexing item the way the app does, with a real
 * event store, read model, settings file and job logs in the store's folder. The constructor puts
 * the page, the action locator, a quota facade that refuses everything and a lazily read scheduler
 * into the store's services. Queue and Enqueue create the input. Run builds the scheduler over a
 * per-run Autofac container, then pumps stored events into the processing manager and sends the
 * commands it suggests until the run settles. Log reads a job's log afterwards; the scheduler and
 * JobLogs are set only by Run, so Run has to come first.
 */
using System.Security.Claims;
using Autofac;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;
using PriraTor.WebApps.Indexing.ProcessManagers;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata.Values;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;
using ProcessorV2 = PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2.ProcessorV2;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// An indexing page with one action, run as the app joins it: the indexer's ProcessItemV2Command starts the run,
/// the processing manager's commands go through MediatR (the test's bus hands it every stored event), and the
/// processing scheduler runs each stage with the executors a test registers.
/// </summary>
internal sealed class ActionPipeline : IDisposable
{
    /// <summary>
    /// Commands that the in-memory manager repository suggests; the manager fills this list during
    /// Handle and Run's loop drains it.
    /// </summary>
    private readonly List<IRequest> _suggested = new();
    /// <summary>
    /// Ids of events already given to the manager. Every pass rereads the whole store, so this set
    /// makes each event reach the manager only once. It persists across Run calls.
    /// </summary>
    private readonly HashSet<Guid> _seen = new();
    /// <summary>
    /// Assigned by Run. The store's registration reads the field when the scheduler is resolved,
    /// not when it is registered, so nothing may resolve the scheduler before Run.
    /// </summary>
    private IProcessingStageScheduler _scheduler;

    public ActionPipeline(params CustomActionStage[] stages)
    {
        // These factory lambdas read Pages only when they are resolved. Pages is assigned at the
        // end of the constructor, after this call, and they see it only because of that delay.
        Store = new IndexingStore(s => s
            .AddSingleton<IPageManagementService>(_ => Pages)
            .AddSingleton<IActionLocator>(_ => new ActionLocator(Pages))
            .AddSingleton<PriraTor.WebApps.Indexing.Throughput.IQuotaFacade>(new NoQuota())
            .AddSingleton(_ => _scheduler));
        Action = new CustomAction { Id = Guid.NewGuid(), Name = "Act", Stages = stages };
        Settings = new SettingsManager(Path.Combine(Store.Folder, "settings.xml"), Path.Combine(Store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        Page = new RIAPage { Id = "idx", Name = "Invoices", Actions = new[] { Action } };
        // The page goes into the cached settings model, and the page management service below
        // wraps that same model.
        Settings.Cached.AppPages.Add(Page);
        Pages = new LegacyPageManagementService(Settings.Cached);
    }

    public IndexingStore Store { get; }
    public SettingsManager Settings { get; }
    public RIAPage Page { get; }
    public CustomAction Action { get; }
    public LegacyPageManagementService Pages { get; }
    public IProfileService Profiles { get; } = new ProfileStore();

    /// <summary>
    /// Opens a new read context on the store's read database file on each call; the caller owns it
    /// and disposes it.
    /// </summary>
    public IndexingReadContext ReadContext() =>
        new IndexingSqliteReadContext(new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(Store.Folder, "read.db3")}").Options);

    /// <summary>An open queue of a new queue type of the page.</summary>
    public Task<Guid> Queue(string name)
    {
        // The created queue type takes the shared queue's Id, which ties the new queue to this
        // page's queue type.
        var type = new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Name = name };
        Page.Queues.Add(type);
        return Store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = type.Id, Name = name })));
    }

    /// <summary>An enqueued item of a stored file in the queue.</summary>
    public async Task<(Guid Item, Guid File)> Enqueue(Guid queue, string name, byte[] content)
    {
        // The file is stored first because the item command refers to its id; the item's size is
        // the content length.
        var file = await Store.StoreFile(name, content);
        var item = await Store.Send(new CreateItemCommand("importer", queue, file, name, content.Length));
        await Store.Send(new EnqueueItemCommand(item));
        // Projects so that the read model already holds the enqueued item before a run starts.
        await Store.Project();
        return (item, file);
    }

    /// <summary>
    /// alice runs the action on the item; the scheduler's job scope resolves the executors that
    /// <paramref name="register"/> adds (given the request scope's services, where the commands go). Returns
    /// the run once it has ended (or stopped on a failed stage).
    /// </summary>
    public async Task<ProcessorV2> Run(Guid item, Action<ContainerBuilder, IServiceProvider> register, MetadataCollection fields = null)
    {
        // The request scope lives for the whole run: the scheduler takes its mediator and
        // repository, and the register callback receives its services.
        using var scope = Store.Services.CreateScope();
        var builder = new ContainerBuilder();
        // Executors come from this container through the resolving factory. register adds them,
        // and the generic NullLogger mapping satisfies any ILogger<T> they request.
        builder.RegisterType<ResolvingExecutorFactory>().As<IExecutorFactory>();
        register(builder, scope.ServiceProvider);
        builder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        // Disposed when Run returns, after the loop has ended, so executors do not outlive the
        // run.
        await using var container = builder.Build();
        // Job logs go under the store's folder and stay reachable through JobLogs, which lets Log
        // read them after Run returns.
        JobLogs = new DirectoryJobLoggerFactory(new System.IO.Abstractions.FileSystem().DirectoryInfo.FromDirectoryName(Path.Combine(Store.Folder, "joblogs")),
            new System.IO.Abstractions.FileSystem(), new Serilog.Core.LoggingLevelSwitch());
        // Assigned before any command is sent, so the store's scheduler registration resolves this
        // instance.
        _scheduler = new ProcessingStageScheduler(scope.ServiceProvider.GetRequiredService<IMediator>(), NullLogger<ProcessingStageScheduler>.Instance,
            JobLogs, new ActionLocator(Pages), scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>(), Pages,
            new ConfigurationService(new ConfigurationBuilder().Build(), Settings), container);

        // The manager's repository stays in memory and hands each command it suggests to the
        // _suggested list instead of sending it.
        var manager = new ProcessItemV2ManagerHandler(new MemoryProcessV2ManagerRepository(_suggested.Add), NullLogger<ProcessItemV2ManagerHandler>.Instance);
        // Starts the run as the user that ProfileStore knows, with the given fields or an empty
        // set. The returned id is the processor that the loop reads back.
        var run = await Store.Send(new ProcessItemV2Command(item, Action.Id, "alice", fields ?? new MetadataCollection(), null));
        ProcessorV2 processor = null;
        await Store.WhileProjecting(async () =>
        {
            // At most 200 passes with a 50 ms pause between them, roughly ten seconds of polling.
            // If the run never settles, the loop ends and the last processor read is returned as
            // it is.
            for (var i = 0; i < 200; i++)
            {
                // Rereads every stored event on each pass; _seen filters out the events the
                // manager has already handled.
                foreach (var e in await Store.Services.GetRequiredService<IEventStorage<IDomainEvent>>().GetEvents())
                {
                    if (_seen.Add(e.Id))
                        await manager.Handle(e);
                }
                // Takes a snapshot and clears the list before sending, so commands from one pass
                // are never sent again on a later pass.
                var commands = _suggested.ToList();
                _suggested.Clear();
                foreach (var command in commands)
                    await Store.Send(command);
                // Uses a separate scope for each read of the processor's current state.
                using var check = Store.Services.CreateScope();
                processor = check.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>().GetNoTracking<ProcessorV2>(run);
                // Stops only after a pass that sent no commands, when the run is no longer Running
                // or its current stage has faulted. A pass that still sent commands always loops
                // again, and a null CurrentStage leaves only the status to decide.
                if (commands.Count == 0 && (processor.Status != PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status.Running || processor.CurrentStage?.IsFaulted == true))
                    return;
                await Task.Delay(50);
            }
        });
        // A final projection, so the read model reflects the run's last events before the caller
        // inspects it.
        await Store.Project();
        return processor;
    }

    /// <summary>
    /// Set by Run; Log cannot be used before the first run.
    /// </summary>
    public DirectoryJobLoggerFactory JobLogs { get; private set; }

    /// <summary>The text of a job's log.</summary>
    public async Task<string> Log(Guid jobId)
    {
        using var log = new MemoryStream();
        // Fails the test if the job has no log; the bytes are decoded as UTF-8.
        Assert.True(await JobLogs.GetLog(jobId, log));
        return System.Text.Encoding.UTF8.GetString(log.ToArray());
    }

    public void Dispose() => Store.Dispose();

    /// <summary>A throughput store with no credit: it refuses every charge.</summary>
    private sealed class NoQuota : PriraTor.WebApps.Indexing.Throughput.IQuotaFacade
    {
        public Task<bool> CanProcess() => Task.FromResult(false);
        public Task<bool> Process(Guid processorId, CancellationToken cancellationToken) => Task.FromResult(false);
        public Task<bool> ProcessV2(Guid processorId, CancellationToken cancellationToken) => Task.FromResult(false);
        public Task<bool> CanProcess(Guid itemId, Guid actionId) => Task.FromResult(false);
        public Task<IEnumerable<PriraTor.WebApps.Indexing.Throughput.Queries.IPoolSummary>> ActivePools() => throw new NotSupportedException();
        public Task<IEnumerable<PriraTor.WebApps.Indexing.Throughput.Queries.IPoolSummary>> ExpiredPools() => throw new NotSupportedException();
        public void UpdateRequiresThroughput() { }
    }

    /// <summary>The profile store's summary of the indexer.</summary>
    private sealed class ProfileStore : IProfileService
    {
        /// <summary>
        /// Only the indexer's identity has a profile; any other id yields a completed task whose
        /// result is null.
        /// </summary>
        public Task<IProfile>? GetSummary(string identityId) =>
            Task.FromResult<IProfile>(identityId == "alice" ? new Profile("alice", "Alice Smith", "alice@example.test") : null);
        /// <summary>
        /// The remaining members all throw NotSupportedException, so any run that reaches them
        /// fails.
        /// </summary>
        public Task<IProfile[]> GetSummary(params string[] identityId) => throw new NotSupportedException();
        public Task<IProfile?> GetSummaryFromEmail(string email) => throw new NotSupportedException();
        public Task<IProfile[]> GetSummaryFromEmail(List<string> emails) => throw new NotSupportedException();
        public Task<IProfile> CreateOrUpdate(ClaimsPrincipal principal) => throw new NotSupportedException();
        public Task<IProfile> CreateLocalUserProfile(string userId, string email, string displayName) => throw new NotSupportedException();
        public Task<IProfile> SetManager(string identityId, string? manager) => throw new NotSupportedException();
        public Task<IProfile> SetHomepage(string identityId, string? homepage) => throw new NotSupportedException();
        public Task<IProfile> SetDigestTime(string identityId, string digestTime) => throw new NotSupportedException();
        public Task<IProfile> SetIntrayDayTime(string identityId, string intrayTime, string? intrayDays) => throw new NotSupportedException();
        public Task<IProfile[]> GetAllProfiles() => throw new NotSupportedException();
        public Task DeleteProfile(Guid profileId) => throw new NotSupportedException();
        public Task<IProfile[]> QueryUsers(IProfileSearch filter) => throw new NotSupportedException();
    }

    /// <summary>
    /// Minimal profile: identity, display name and email come from the constructor, each instance
    /// gets a new Id, and every other member is null, default or an empty list.
    /// </summary>
    private record Profile(string IdentityId, string Name, string Email) : IProfile
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Manager => null;
        public string Homepage => null;
        public string DigestTime => null;
        public string IntrayTime => null;
        public string IntrayDays => null;
        public DateTimeOffset LastActive => default;
        public List<IProfileNotification> Notifications { get; } = new();
        public List<IProfileUserDefinedValue> UserDefinedValues { get; } = new();
        public IProfile ManagerProfile => null;
        public int? PermissionDelegatesCount => null;
    }
}
