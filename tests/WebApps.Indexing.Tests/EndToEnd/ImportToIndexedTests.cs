using System.Security.Claims;
using System.Security.Principal;
using Autofac;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;
using PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Import;
using PriraTor.WebApps.Indexing.Import.Executors;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;
using PriraTor.WebApps.Indexing.Notifications;
using PriraTor.WebApps.Indexing.ProcessManagers;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using PriraTor.WebApps.Indexing.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using WebApps.Indexing.Tests.Import;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;
using ProcessorV2 = PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2.ProcessorV2;

namespace WebApps.Indexing.Tests.EndToEnd;

/// <summary>
/// One item's whole way through the indexing app as its parts join it: a file dropped in a watched folder is
/// imported (060); the item's process managers start pre-processing and the local coordinator runs the page's
/// add-note stage; the pre-processing manager enqueues the item; one indexer claims it through the API while a
/// second is refused; the indexer's action with its key fields takes the item out of the queue, and the
/// processing scheduler runs the action's route stage, which moves the item to the approval queue, where the
/// finished run enqueues it. There the approver claims it and runs the export action: its rename stage
/// succeeds and hands on to the export stage, which writes the file under its new name and its metadata to
/// the folder its settings name, and, being set to index, ends the run with the item indexed. The bus that
/// carries events to the managers is the test's pump: it hands each stored event to the managers' handlers and
/// sends the commands they suggest through MediatR.
/// </summary>
// The coordinator keeps its mediator in a static field (one coordinator per app), so tests that build one run one at a time.
[Collection("Pre-processing coordinator")]
public class ImportToIndexedTests : IDisposable
{
    private readonly IndexingStore _store;
    private readonly List<IRequest> _suggested = new();
    private readonly HashSet<Guid> _seen = new();
    private readonly List<(Guid Item, string User, string Comments)> _routedNotices = new();
    private readonly NoQuota _quota = new();
    private LegacyPageManagementService _pages;
    private IStageExecutionCoordinator _coordinator;
    private IProcessingStageScheduler _scheduler;

    public ImportToIndexedTests()
    {
        _store = new IndexingStore(s => s
            .AddSingleton<IPageManagementService>(_ => _pages)
            .AddSingleton<IActionLocator>(_ => new ActionLocator(_pages))
            .AddSingleton<INotificationsBulkhead>(new Notices(_routedNotices))
            .AddSingleton<PriraTor.WebApps.Indexing.Throughput.IQuotaFacade>(_quota)
            .AddSingleton(_ => _coordinator)
            .AddSingleton(_ => _scheduler));
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task An_imported_file_is_pre_processed_enqueued_claimed_by_one_indexer_routed_by_its_action_and_exported_with_its_history()
    {
        var note = new PreProcessingStage { Name = "Note", ShortName = "note", Processor = new AddNotePreProcessorStage { Title = "Imported", Message = "Check the total" } };
        var route = new RouteActionStage { Name = "Route", Alias = "route", Comments = "Approved by indexing", Target = new QueueLookup { Queue = new QueueTarget() } };
        var action = new CustomAction { Id = Guid.NewGuid(), Name = "Approve", Stages = new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionStage[] { route } };
        var exportFolder = Path.Combine(_store.Folder, "export");
        var exportStage = new FilesystemActionStage
        {
            Name = "Export", Alias = "export", Index = true, IncludeMetadata = true, UniqueFilename = true,
            Directory = Path.Combine(exportFolder, "{{ fields[\"InvoiceNumber\"] }}"), Outputs = new OutputSelection(), Naming = new UploadNamingSettings()
        };
        var rename = new RenameItemActionStage { Name = "Rename", Alias = "rename", NewName = "Invoice {{ fields[\"InvoiceNumber\"] }}" };
        var export = new CustomAction { Id = Guid.NewGuid(), Name = "Export", Stages = new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionStage[] { rename, exportStage } };
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        var ria = new RIAPage { Id = "idx", Name = "Invoices", Actions = new[] { action, export } };
        var invoices = new SharedQueue { Name = "Invoices" };
        ria.Queues.Add(invoices);
        ria.PreProcessing.Stages.Add(note);
        settings.Cached.AppPages.Add(ria);
        _pages = new LegacyPageManagementService(settings.Cached);
        var approved = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = invoices.Id, Name = "Invoices" }, "Approved")));
        route.Target.Queue.Id = approved;

        // Import: a settled file in the folder named after the queue type becomes an item.
        var importFolder = Path.Combine(_store.Folder, "import");
        Directory.CreateDirectory(Path.Combine(importFolder, "Invoices"));
        var source = Path.Combine(importFolder, "Invoices", "invoice-42.pdf");
        File.WriteAllBytes(source, new byte[] { 37, 80, 68, 70 });
        File.SetLastAccessTimeUtc(source, DateTime.UtcNow.AddMinutes(-5));
        await _store.Project();
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            DefaultFileImporter.Create importer = configuration => new DefaultFileImporter(
                services.GetRequiredService<IFileStorageRepository>(), configuration, new FileCreation(services.GetRequiredService<IFileStorageRepository>()));
            IIndexingImportExecutor executor = new FileSystemImportExecutor(services.GetRequiredService<IMediator>(),
                services.GetRequiredService<IndexingReadContext>(), importer, new System.IO.Abstractions.FileSystem(),
                null, settings.Cached, NullLogger<FileSystemImportExecutor>.Instance);
            await executor.Execute(new LegacyIndexingPage(ria, settings.Cached), new FileSystemImport { ImportDirectory = importFolder, Enabled = true }, CancellationToken.None);
        }
        await _store.Project();
        Guid item, file, inbox;
        using (var scope = _store.Services.CreateScope())
        {
            var dto = scope.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking().Include(i => i.File).Single();
            (item, file, inbox) = (dto.Id, dto.File.Id, dto.QueueId);
        }
        Assert.False(File.Exists(source));
        Assert.NotEqual(approved, inbox);

        // Pre-processing: the local coordinator runs the page's stages with the executors the app registers.
        var configuration = new ConfigurationService(new ConfigurationBuilder().Build(), settings);
        var resolver = new StageResolverHelper(_pages);
        using var preScope = _store.Services.CreateScope();
        var preMediator = preScope.ServiceProvider.GetRequiredService<IMediator>();
        var preFiles = preScope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
        var preBuilder = new ContainerBuilder();
        preBuilder.Register(_ => readContext()).As<IndexingReadContext>();
        preBuilder.RegisterInstance<IPageManagementService>(_pages);
        preBuilder.RegisterType<DefaultPreProcessorStageExecutorFactory>().As<IPreProcessorStageExecutorFactory>();
        preBuilder.Register(_ => new AddNotePreProcessingStageExecutor(resolver, NullLogger<AddNotePreProcessingStageExecutor>.Instance, preFiles, preMediator))
            .As<IPreProcessorStageExecutor<AddNoteStage>>();
        preBuilder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var preContainer = preBuilder.Build();
        _coordinator = new LocalExecutionCoordinator(preContainer,
            new JobLoggerFactory(configuration, new System.IO.Abstractions.FileSystem(), Path.Combine(_store.Folder, "joblogs")),
            _pages, preMediator, new ConfigurationBuilder().Build(), preFiles, resolver, NullLogger<LocalExecutionCoordinator>.Instance, preContainer, configuration);

        // Processing: the scheduler runs an action's stages with the executors the app registers (here route, rename and export).
        using var procScope = _store.Services.CreateScope();
        var procMediator = procScope.ServiceProvider.GetRequiredService<IMediator>();
        var procBuilder = new ContainerBuilder();
        procBuilder.RegisterType<ResolvingExecutorFactory>().As<IExecutorFactory>();
        procBuilder.Register(_ => new RouteProcessorStageV2Executor(procMediator, new Profiles(),
                new QueueLocator(readContext(), _pages, NullLogger<QueueLocator>.Instance, null), new ActionLocator(_pages), settings.Cached,
                procScope.ServiceProvider.GetRequiredService<IFileStorageRepository>(), readContext(), NullLogger<RouteProcessorStageV2Executor>.Instance))
            .As<IStageExecutor<RouteProcessorStage>>();
        procBuilder.Register(_ => new RenameItemProcessorStageV2Executor(new Profiles(), new ActionLocator(_pages),
                procScope.ServiceProvider.GetRequiredService<IFileStorageRepository>(), procMediator, settings.Cached, NullLogger<RenameItemProcessorStageV2Executor>.Instance))
            .As<IStageExecutor<RenameItemProcessorStage>>();
        procBuilder.Register(_ => new ExportFileProcessorStageV2Executor(new FileStorageService(procScope.ServiceProvider.GetRequiredService<IFileStorageRepository>()),
                new XmlIndexingMetadataOutputStrategy(new XmlBundleMetadataStrategy(), new Profiles(), readContext(), new CsvBundleMetadataStrategy()),
                new System.IO.Abstractions.FileSystem(), _pages, new Profiles(), new ActionLocator(_pages), readContext(), settings.Cached,
                NullLogger<ExportFileProcessorStageV2Executor>.Instance))
            .As<IStageExecutor<ExportFileProcessorStage>>();
        procBuilder.RegisterGeneric(typeof(NullLogger<>)).As(typeof(ILogger<>));
        await using var procContainer = procBuilder.Build();
        _scheduler = new ProcessingStageScheduler(procMediator, NullLogger<ProcessingStageScheduler>.Instance,
            new DirectoryJobLoggerFactory(new System.IO.Abstractions.FileSystem().DirectoryInfo.FromDirectoryName(Path.Combine(_store.Folder, "actionlogs")),
                new System.IO.Abstractions.FileSystem(), new Serilog.Core.LoggingLevelSwitch()),
            new ActionLocator(_pages), procScope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>(), _pages, configuration, procContainer);

        var createItem = new CreateItemManagerHandler(new MemoryCreateItemManagerRepository(_suggested.Add));
        var preProcessItem = new PreProcessItemManagerHandler(new MemoryPreProcessingItemManagerRepository(_suggested.Add));
        var processItem = new ProcessItemV2ManagerHandler(new MemoryProcessV2ManagerRepository(_suggested.Add), NullLogger<ProcessItemV2ManagerHandler>.Instance);
        // The bus: every stored event, in stored order, goes to the managers once; their commands go to their handlers.
        async Task pump()
        {
            foreach (var e in await _store.Services.GetRequiredService<IEventStorage<IDomainEvent>>().GetEvents())
            {
                if (!_seen.Add(e.Id))
                    continue;
                await createItem.Handle(e);
                await preProcessItem.Handle(e);
                await processItem.Handle(e);
            }
            var commands = _suggested.ToList();
            _suggested.Clear();
            foreach (var command in commands)
                await _store.Send(command);
        }
        async Task pumpUntil(Func<bool> done) => await _store.WhileProjecting(async () =>
        {
            for (var i = 0; i < 200 && !done(); i++)
            {
                await pump();
                await Task.Delay(50);
            }
        });

        await pumpUntil(() => state(item) == (PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued, inbox));
        await _store.Project();
        Assert.Equal((PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued, inbox), state(item));
        var done = (CollectionMetadataItem)preFiles.Get(file).Metadata.Single(m => m.Id == "preprocessing.stages");
        Assert.Contains(done, m => m.Id == "note");

        // Claim: the first indexer holds the item, the second is refused.
        Assert.False((await claim(item, "alice")).AlreadyClaimed);
        await _store.Project();
        Assert.True((await claim(item, "bob")).AlreadyClaimed);

        // The indexer's action with the key fields: the item leaves its queue and the action's run routes it.
        var keyFields = new MetadataCollection(new List<IMetaDataItem> { new SingleMetadataItem("InvoiceNumber", "INV-42") });
        var run = await _store.Send(new ProcessItemV2Command(item, action.Id, "alice", keyFields, null));
        await pumpUntil(() => state(item) == (PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued, approved));
        await _store.Project();
        Assert.Equal((PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued, approved), state(item));

        using var after = _store.Services.CreateScope();
        var repository = after.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
        var processor = repository.GetNoTracking<ProcessorV2>(run);
        Assert.Equal("Successful", processor.Status.ToString());
        Assert.Equal("INV-42", ((SingleMetadataItem)processor.Payload.Metadata.Single(m => m.Id == "InvoiceNumber")).Value);
        Assert.Equal(new[] { (item, "alice", "Approved by indexing") }, _routedNotices);
        // A run whose stages index nothing is charged no throughput.
        Assert.Equal(0, _quota.Charged);
        var history = _store.Services.GetRequiredService<IEventStorage<IDomainEvent>>().GetEvents(item).Select(e => e.GetType().Name)
            .Where(n => n is "Created" or "NoteAdded" or "Enqueued" or "Claimed" or "Dequeued" or "Released" or "Routed").ToList();
        Assert.Equal(new[] { "Created", "NoteAdded", "Enqueued", "Claimed", "Dequeued", "Released", "Routed", "Enqueued" }, history);
        var recorded = ((PriraTor.WebApps.Bundle.IBundle)after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file)).History
            .Single(h => h.Type == "PriraTor.WebApps.Indexing.Action");
        Assert.Equal("alice", recorded.User);
        var routed = ((PriraTor.WebApps.Bundle.IBundle)after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file)).History
            .Single(h => h.Type == "ItemRouted");
        Assert.Equal("alice", routed.User);
        var payload = (ObjectMetadataItem)recorded.Metadata.Single(m => m.Id == "payload");
        Assert.Equal("INV-42", payload.OfType<SingleMetadataItem>().Single(m => m.Id == "InvoiceNumber").Value);
        var read = after.ServiceProvider.GetRequiredService<IndexingReadContext>();
        Assert.Null(read.Items.AsNoTracking().Include(i => i.Claimed).Single(i => i.Id == item).Claimed);

        // Export: the approver claims the item in the approval queue and runs the export action; its rename stage
        // succeeds and the run goes on to the export stage: the file, under its new name, and its metadata land in
        // the folder the stage's settings name (placeholders filled from the key fields), and the stage, set to
        // index, ends the run with the item indexed and the run charged to throughput.
        Assert.False((await claim(item, "bob")).AlreadyClaimed);
        var exportRun = await _store.Send(new ProcessItemV2Command(item, export.Id, "bob", keyFields, null));
        await pumpUntil(() => state(item).Item1 == PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Indexed);
        await _store.Project();
        Assert.Equal(PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Indexed, state(item).Item1);
        var exported = Path.Combine(exportFolder, "INV-42", "Invoice INV-42.pdf");
        Assert.Equal(new byte[] { 37, 80, 68, 70 }, File.ReadAllBytes(exported));
        var sidecar = System.Xml.Linq.XDocument.Load(Path.ChangeExtension(exported, "xml"));
        Assert.Equal("bob", sidecar.Root.Element("File").Element("OutputByUser").Value);
        Assert.Equal("Export", sidecar.Root.Element("File").Element("Output").Element("Action").Element("Name").Value);
        Assert.Contains("ItemRouted", sidecar.Root.Element("history").Elements("event").Select(e => e.Attribute("type").Value));
        using var exportedScope = _store.Services.CreateScope();
        Assert.Equal("Successful", exportedScope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>().GetNoTracking<ProcessorV2>(exportRun).Status.ToString());
        Assert.Equal(1, _quota.Charged);
        var exportHistory = _store.Services.GetRequiredService<IEventStorage<IDomainEvent>>().GetEvents(item).Select(e => e.GetType().Name)
            .Where(n => n is "Routed" or "Enqueued" or "Claimed" or "Dequeued" or "Released" or "Indexed").ToList();
        Assert.Equal(new[] { "Routed", "Enqueued", "Claimed", "Dequeued", "Released", "Indexed" }, exportHistory.Skip(exportHistory.IndexOf("Routed")));
    }

    private IndexingReadContext readContext() =>
        new IndexingSqliteReadContext(new DbContextOptionsBuilder().UseSqlite($"Data Source={Path.Combine(_store.Folder, "read.db3")}").Options);

    private (PriraTor.WebApps.Indexing.ReadModel.Enums.Status, Guid) state(Guid item)
    {
        using var scope = _store.Services.CreateScope();
        var dto = scope.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking().Single(i => i.Id == item);
        return (dto.Status, dto.QueueId);
    }

    private async Task<ClaimItemResponse> claim(Guid item, string user)
    {
        using var scope = _store.Services.CreateScope();
        var read = scope.ServiceProvider.GetRequiredService<IndexingReadContext>();
        var mediator = scope.ServiceProvider.GetRequiredService<IMediator>();
        var handler = new ClaimItemRequestHandler(read, new QueueViewers(), mediator, new ClaimKeepAlive(read, mediator), NullLogger<ClaimItemRequestHandler>.Instance);
        return await handler.Handle(new ClaimItemRequest(item, new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, user) }, "test"))), CancellationToken.None);
    }

    private class QueueViewers : IPermissionsService
    {
        public bool Authorize(IPrincipal principal, string resource, string operation) => operation == IndexingOperations.Queue.View;

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }

    /// <summary>Records the routing notices the app would send to users.</summary>
    private class Notices(List<(Guid, string, string)> routed) : INotificationsBulkhead
    {
        public void Created(Guid created) { }
        public void Routed(Guid itemId, string byUserId, string comments = null) => routed.Add((itemId, byUserId, comments));
        public void Reactivated(Guid itemId, string byUserId) { }
        public void Indexed(Guid itemId) { }
        public void Split(Guid itemid) { }
    }

    /// <summary>A throughput store with no credit left: it refuses every charge and counts the attempts.</summary>
    private class NoQuota : PriraTor.WebApps.Indexing.Throughput.IQuotaFacade
    {
        public int Charged { get; private set; }
        public Task<bool> CanProcess() => Task.FromResult(false);
        public Task<bool> Process(Guid processorId, CancellationToken cancellationToken) { Charged++; return Task.FromResult(false); }
        public Task<bool> ProcessV2(Guid processorId, CancellationToken cancellationToken) { Charged++; return Task.FromResult(false); }
        public Task<bool> CanProcess(Guid itemId, Guid actionId) => Task.FromResult(false);
        public Task<IEnumerable<PriraTor.WebApps.Indexing.Throughput.Queries.IPoolSummary>> ActivePools() => throw new NotSupportedException();
        public Task<IEnumerable<PriraTor.WebApps.Indexing.Throughput.Queries.IPoolSummary>> ExpiredPools() => throw new NotSupportedException();
        public void UpdateRequiresThroughput() { }
    }

    /// <summary>The profile store's summary of the indexer.</summary>
    private class Profiles : IProfileService
    {
        public Task<IProfile>? GetSummary(string identityId) => Task.FromResult<IProfile>(identityId switch
        {
            "alice" => new Profile("alice", "Alice Smith"),
            "bob" => new Profile("bob", "Bob Jones"),
            _ => null
        });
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

    private record Profile(string IdentityId, string Name) : IProfile
    {
        public Guid Id { get; } = Guid.NewGuid();
        public string Email => null;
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
