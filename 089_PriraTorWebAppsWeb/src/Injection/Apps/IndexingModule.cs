// Written for the build: the indexing app as the web app's start and its bus resolve it: the event store and its
// bootstrapper, a request's unit of work and repository (publishing through the bus), the read model and projector, the
// projection streamer, the process managers with their replay and restart job, the app's command and query handlers and
// the permission cache, over SQLite in App_Data/_internal/indexing, named as the database-info handler reads them
// ("indexing.event.db", "indexing.read.db"). Only the SQLite provider is joined; another provider is refused, as the
// files module refuses one it does not know.
using Autofac;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers;
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;
using PriraTor.WebApps.Indexing.ProcessManagers;
using PriraTor.WebApps.Indexing.ProcessManagers.CreateNewItem;
using PriraTor.WebApps.Indexing.ProcessManagers.PreProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItem;
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Sqlite;
using PriraTor.WebApps.Infrastructure.EventStore.Sqlite;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Indexing.Domain.ProcessManagers.PreProcessItem;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace PriraTor.WebApps.Web.Injection.Apps;

public class IndexingModule : Module
{
    private const string EventDbPath = "~/App_Data/_internal/indexing/events.db3";
    private const string ReadDbPath = "~/App_Data/_internal/indexing/read.db3";
    private const string ProcessManagerScope = "PriraTor.WebApps.Indexing.ProcessManager";

    public IConfiguration Configuration { get; }

    public IndexingModule(IConfiguration configuration)
    {
        Configuration = configuration;
    }

    protected override void Load(ContainerBuilder builder)
    {
        foreach (var key in new[] { "apps:indexing:event:store:provider", "apps:indexing:read:provider", "apps:indexing:processManager:provider" })
        {
            if (Configuration[key] is not (null or "sqlite"))
                throw new ArgumentOutOfRangeException(key, Configuration[key], "Only the sqlite provider is joined for the indexing app");
        }

        builder.Register(context => context.Resolve<IPathResolverHelper>().Resolve(EventDbPath)).Named<string>("indexing.event.path");
        builder.Register(context => "Data Source=" + context.ResolveNamed<string>("indexing.event.path")).Named<string>("indexing.event.db");
        builder.Register(context => "Data Source=" + context.Resolve<IPathResolverHelper>().Resolve(ReadDbPath)).Named<string>("indexing.read.db");

        // The indexing app's event store is the default IEventStorage; the forms app names its own.
        // One per unit of work: a storage holds the connection and transaction of the unit that began it.
        builder.Register(context => new SqliteEventStorage<IDomainEvent>(context.ResolveNamed<string>("indexing.event.path")))
            .As<IEventStorage<IDomainEvent>>().InstancePerLifetimeScope();
        // A request's unit of work: the aggregates it loads, and the events it stores, published through the bus on commit.
        builder.RegisterType<IdentityMap<IDomainEvent>>().As<IIdentityMap<IDomainEvent>>().InstancePerLifetimeScope();
        builder.Register(context => new EventStoreUnitOfWork<IDomainEvent>(context.Resolve<PriraTor.WebApps.Common.Infrastructure.Bus.IBus>(),
                context.Resolve<IEventStorage<IDomainEvent>>(), context.Resolve<IIdentityMap<IDomainEvent>>()))
            .As<IEventStoreUnitOfWork<IDomainEvent>>().As<PriraTor.WebApps.Common.Domain.IUnitOfWork>().InstancePerLifetimeScope();
        builder.RegisterType<Repository<IDomainEvent>>().As<IRepository<IDomainEvent>>().InstancePerLifetimeScope();
        builder.Register(context => new SqliteEventBootstrapper(context.ResolveNamed<string>("indexing.event.path")))
            .Named<IEventBootstrapper>("indexing").SingleInstance();

        builder.Register(context => new IndexingSqliteReadContext(new DbContextOptionsBuilder()
                .UseSqlite(context.ResolveNamed<string>("indexing.read.db")).Options))
            .As<IndexingReadContext>().InstancePerDependency();
        builder.Register(context => new SqliteProjector(context.ResolveNamed<string>("indexing.read.db"))).As<IReadProjector>().SingleInstance();
        builder.RegisterType<SqliteReadBootstrap>().As<IReadBootstrap>().InstancePerDependency();
        builder.RegisterType<IndexingProjectionStreamer>().AsSelf().InstancePerDependency();

        // The indexing app's command and query handlers, which its process managers and pages send to.
        builder.RegisterMediatrHandlers(typeof(IndexingProjectionStreamer).Assembly);
        // What the indexing API's handlers take: the app's services (056, 058), the cleaner (057), the imports (060),
        // the thumbnails (050), the API's own field
        // configuration factory and history decorator (024), and the job logs under the folders the log cleanup job
        // clears (App_Data/_internal/indexing/preProcessing/logs and processing/logs).
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.QueueService>().As<PriraTor.WebApps.Indexing.Services.IQueueService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.SplitService>().As<PriraTor.WebApps.Indexing.Services.ISplitService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.RecyclingService>().As<PriraTor.WebApps.Indexing.Services.IRecyclingService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.CustomActionPermissionService>().As<PriraTor.WebApps.Indexing.Services.ICustomActionPermissionService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.ActionLocator>().As<PriraTor.WebApps.Indexing.Services.IActionLocator>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.ClaimKeepAlive>().AsSelf().InstancePerDependency();
        builder.RegisterType<CachedFilesUpdater>().AsSelf().InstancePerDependency();
        // The digest and in-tray summary mails (056), which their jobs send each hour.
        builder.RegisterType<PriraTor.WebApps.Indexing.Notifications.Digest.DigestNotificationService>()
            .As<PriraTor.WebApps.Indexing.Notifications.Digest.IDigestNotificationService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Notifications.Digest.DigestEmailService>()
            .As<PriraTor.WebApps.Indexing.Notifications.Digest.IDigestEmailService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Notifications.IntraySummary.IntraySummaryNotificationService>()
            .As<PriraTor.WebApps.Indexing.Notifications.IntraySummary.IIntraySummaryNotificationService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Notifications.IntraySummary.IntraySummaryEmailService>()
            .As<PriraTor.WebApps.Indexing.Notifications.IntraySummary.IIntraySummaryEmailService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Domain.Services.ItemService>().AsSelf().InstancePerDependency();
        // The imports (060): the service the import job runs and its executors, one per import kind.
        builder.RegisterAssemblyTypes(typeof(PriraTor.WebApps.Indexing.Import.IndexingImportService).Assembly)
            .Where(t => typeof(PriraTor.WebApps.Indexing.Import.IIndexingImportExecutor).IsAssignableFrom(t))
            .As<PriraTor.WebApps.Indexing.Import.IIndexingImportExecutor>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Import.IndexingImportService>().AsSelf().InstancePerDependency();
        // The thumbnails (050): one dispatcher for the app holds the files waiting for their thumbnails, and its
        // generators, one per document kind.
        builder.RegisterAssemblyTypes(typeof(PriraTor.WebApps.FileManagement.ThumbnailGenerator.ThumbnailDispatcher).Assembly)
            .Where(t => typeof(PriraTor.WebApps.FileManagement.ThumbnailGenerator.IThumbnailGenerator).IsAssignableFrom(t))
            .As<PriraTor.WebApps.FileManagement.ThumbnailGenerator.IThumbnailGenerator>().SingleInstance();
        builder.RegisterType<PriraTor.WebApps.FileManagement.ThumbnailGenerator.ThumbnailDispatcher>().AsSelf().SingleInstance();
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.QueueLocator>().As<PriraTor.WebApps.Indexing.Services.IQueueLocator>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.QueueCreator>().As<PriraTor.WebApps.Indexing.Services.IQueueCreator>().InstancePerDependency();
        // The sort cache keeps each user's sort for the app's lifetime.
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.IndexingSortCache>().As<PriraTor.WebApps.Indexing.Services.IIndexingSortCache>().SingleInstance();
        builder.RegisterType<PriraTor.WebApps.Indexing.Processing.PreProcessing.PreProcessingService>()
            .As<PriraTor.WebApps.Indexing.Processing.PreProcessing.IPreProcessingService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Utilities.AsposePdfDocumentUtility>().As<PriraTor.WebApps.Indexing.Utilities.IPdfDocumentUtility>().InstancePerDependency();
        // One cleaner for the app: its bulk index or cleanup runs on after the request that started it (with the read
        // context it was made with), and the requests asking for its state or cancelling it reach that run.
        builder.RegisterType<PriraTor.WebApps.Indexing.Cleaner.IndexingCleanupService>().AsSelf().SingleInstance();
        builder.RegisterType<PriraTor.WebApps.Indexing.Services.MergeService>().As<PriraTor.WebApps.Indexing.Services.IMergeService>().InstancePerDependency();
        builder.Register(context => new PriraTor.WebApps.Indexing.FilesystemProcessingRepository(
                context.Resolve<IPathResolverHelper>().Resolve("~/App_Data/_internal/indexing/preProcessing/logs"), context.Resolve<System.IO.Abstractions.IFileSystem>()))
            .As<PriraTor.WebApps.Indexing.IPreProcessingRepository>().InstancePerDependency();
        builder.Register(context =>
            {
                var fileSystem = context.Resolve<System.IO.Abstractions.IFileSystem>();
                return new PriraTor.WebApps.Indexing.Processing.ProcessingV2.DirectoryJobLoggerFactory(fileSystem.DirectoryInfo.FromDirectoryName(
                    context.Resolve<IPathResolverHelper>().Resolve("~/App_Data/_internal/indexing/processing/logs")), fileSystem, LoggerConfiguration.LevelSwitch);
            })
            .As<PriraTor.WebApps.Indexing.Processing.ProcessingV2.IJobLogRepository>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.FieldConfigurationFactory>()
            .As<PriraTor.WebApps.App.Indexing.API.Models.FieldConfiguration.IFieldConfigurationFactory>().SingleInstance();
        builder.RegisterType<PriraTor.WebApps.App.Indexing.API.Helpers.HistoryDecorator>().AsSelf().InstancePerDependency();

        // The indexing API's (024) request handlers, which its controllers send to, and its request validators.
        builder.RegisterMediatrHandlers(typeof(PriraTor.WebApps.App.Indexing.API.Controllers.IndexingController).Assembly);
        builder.RegisterApiValidators(typeof(PriraTor.WebApps.App.Indexing.API.Controllers.IndexingController).Assembly);

        // Process managers: one unit of work per process-manager scope, its repositories handed to the handlers.
        builder.RegisterType<MemoryIndexingManagerUnitOfWork>().As<IIndexingManagerUnitOfWork>().InstancePerLifetimeScope();
        builder.Register(context => context.Resolve<IIndexingManagerUnitOfWork>().PreProcessing).As<IPreProcessingItemManagerRepository>();
        builder.Register(context => context.Resolve<IIndexingManagerUnitOfWork>().Processing).As<IProcessItemManagerRepository>();
        builder.Register(context => context.Resolve<IIndexingManagerUnitOfWork>().CreateItem).As<ICreateItemManagerRepository>();
        builder.Register(context => context.Resolve<IIndexingManagerUnitOfWork>().ProcessingV2).As<IProcessItemV2ManagerRepository>();
        builder.RegisterType<PreProcessItemManagerHandler>().AsSelf();
        builder.RegisterType<ProcessItemManagerHandler>().AsSelf();
        builder.RegisterType<ProcessItemV2ManagerHandler>().AsSelf();
        builder.RegisterType<CreateItemManagerHandler>().AsSelf();
        builder.RegisterType<ProcessManagerReplay>().AsSelf();
        builder.RegisterType<ProcessManagerStreamer>().AsSelf();
        builder.RegisterType<MemoryProcessManagerBootstrap>().As<IProcessManagerBootstrap>();
        builder.RegisterType<RestartIndexingProcessManagersJob>().AsSelf();

        // The queue counts are held by one cache for the app, which the count and queue-creation listeners keep up to date.
        builder.RegisterType<PriraTor.WebApps.Indexing.CountCache.IndexingCountCache>().As<PriraTor.WebApps.IndexingPermissions.IIndexingCountCache>().SingleInstance();
        // The cache keeps its entries in static members, so an instance per dependency shares them.
        builder.RegisterType<PriraTor.WebApps.Indexing.PermissionCache.IndexingPermissionCache>().As<PriraTor.WebApps.IndexingPermissions.IIndexingPermissionCache>();

        builder.RegisterType<PriraTor.WebApps.Indexing.Bootstrap>().AsSelf().SingleInstance()
            .WithParameter((info, _) => info.ParameterType == typeof(IEventBootstrapper),
                (_, context) => context.ResolveNamed<IEventBootstrapper>("indexing"));
    }
}
