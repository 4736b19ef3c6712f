// Written for the build: the indexing app's processing as the app's commands reach it. The process managers'
// EnqueueNextStageCommand and NotifySchedulerOfWorkCommand hand a pre-processing stage to the local execution coordinator
// and an action's stage to the processing scheduler (056); each is one instance for the app, running its stages on a
// dataflow block, in a job scope of its own with the job's log, where the stage factories resolve the executor
// registered for the stage's type (IPreProcessorStageExecutor<TStage>, IStageExecutor<TStage>). Each sends its commands
// through the mediator of a lifetime scope of its own (as the indexing tests give them one), so their units of work are
// shared with neither each other nor the root. The scheduler's start and stop are a hosted service's. Registered here:
// the factories, what the pre-processing stages use to find the next stage, the output file generator (with its metadata
// outputs) that stages attaching the item's document take, every V2 and pre-processing stage executor of 056 and 122
// (OCR) and what they take that no other module registers (ODBC and authority-server queries, the notifications), the
// job loggers (pre-processing logs under App_Data/_internal/indexing/preProcessing/logs, where the pre-processing
// repository reads them; action logs where IndexingModule's job-log repository reads them), the coordinator and the
// scheduler.
using Autofac;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Services;
using Microsoft.Extensions.Hosting;

namespace PriraTor.WebApps.Web.Injection.Apps;

public class IndexingStagesModule : Module
{
    private const string PreProcessingLogs = "~/App_Data/_internal/indexing/preProcessing/logs";
    private const string CoordinatorScope = "PriraTor.WebApps.Indexing.PreProcessing.Coordinator";
    private const string SchedulerScope = "PriraTor.WebApps.Indexing.Processing.Scheduler";

    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<ResolvingExecutorFactory>().As<IExecutorFactory>().InstancePerDependency();
        builder.RegisterType<DefaultPreProcessorStageExecutorFactory>().As<IPreProcessorStageExecutorFactory>().InstancePerDependency();
        builder.RegisterType<StageResolverHelper>().As<IStageResolverHelper>().InstancePerDependency();
        builder.RegisterType<XmlBundleMetadataStrategy>().As<IBundleMetadataStrategy>().InstancePerDependency();
        builder.RegisterType<CsvBundleMetadataStrategy>().AsSelf().InstancePerDependency();
        builder.RegisterType<XmlIndexingMetadataOutputStrategy>().As<IIndexingMetadataOutputStrategy>().InstancePerDependency();
        builder.RegisterType<OutputFileGenerator>().As<IOutputFileGenerator>().InstancePerDependency();

        // Every stage executor of 056 and 122 (OCR), under the stage type it executes (delete, SMTP, SQL query, duplicate
        // item, file conversion and the others).
        builder.RegisterAssemblyTypes(typeof(IStageExecutor<>).Assembly)
            .AsClosedTypesOf(typeof(IStageExecutor<>)).InstancePerDependency();
        builder.RegisterAssemblyTypes(typeof(IPreProcessorStageExecutor<>).Assembly, typeof(PriraTor.WebApps.Indexing.PreProcessor.OCR.OcrStageExecutor).Assembly)
            .AsClosedTypesOf(typeof(IPreProcessorStageExecutor<>)).InstancePerDependency();

        // The file conversion stage's runners, which it resolves by type for each file it converts.
        builder.RegisterAssemblyTypes(typeof(PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.IFileConversionRunner).Assembly)
            .Where(t => typeof(PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion.IFileConversionRunner).IsAssignableFrom(t) && !t.IsAbstract)
            .AsSelf().InstancePerDependency();

        // What the stages take that no other module registers: the ODBC and authority-server queries (the query,
        // auto-process and populate-default stages), and the notifications (output to indexing; the item commands hand
        // them on too), one instance for the app, which holds the pending ones.
        builder.RegisterType<PriraTor.WebApps.Util.Query.OdbcService.OdbcQueryService>().As<PriraTor.WebApps.Util.Query.IOdbcQueryService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Util.Query.AuthorityService.AuthorityQueryService>().As<PriraTor.WebApps.Util.Query.IAuthorityQueryService>().InstancePerDependency();
        builder.RegisterType<PriraTor.WebApps.Indexing.Notifications.NotificationsService>()
            .As<PriraTor.WebApps.Indexing.Notifications.INotificationsBulkhead>().As<PriraTor.WebApps.Indexing.Notifications.INotificationIssuer>().SingleInstance();

        // The job loggers.
        builder.Register(context => new JobLoggerFactory(context.Resolve<ConfigurationService>(), context.Resolve<System.IO.Abstractions.IFileSystem>(),
                context.Resolve<IPathResolverHelper>().Resolve(PreProcessingLogs)))
            .As<PriraTor.WebApps.Indexing.Processing.PreProcessing.IJobLoggerFactory>().SingleInstance();
        builder.Register(context => (PriraTor.WebApps.Indexing.Processing.ProcessingV2.IJobLoggerFactory)context.Resolve<IJobLogRepository>())
            .As<PriraTor.WebApps.Indexing.Processing.ProcessingV2.IJobLoggerFactory>().SingleInstance();

        // The coordinator and the scheduler, one each for the app, each in its own lifetime scope (disposed with the app).
        builder.RegisterType<LocalExecutionCoordinator>().Named<LocalExecutionCoordinator>(CoordinatorScope).InstancePerMatchingLifetimeScope(CoordinatorScope);
        builder.Register(context => context.Resolve<ILifetimeScope>().BeginLifetimeScope(CoordinatorScope)).Named<ILifetimeScope>(CoordinatorScope).SingleInstance();
        builder.Register(context => context.ResolveNamed<ILifetimeScope>(CoordinatorScope).ResolveNamed<LocalExecutionCoordinator>(CoordinatorScope))
            .As<IStageExecutionCoordinator>().SingleInstance().ExternallyOwned();
        builder.RegisterType<ProcessingStageScheduler>().Named<ProcessingStageScheduler>(SchedulerScope).InstancePerMatchingLifetimeScope(SchedulerScope);
        builder.Register(context => context.Resolve<ILifetimeScope>().BeginLifetimeScope(SchedulerScope)).Named<ILifetimeScope>(SchedulerScope).SingleInstance();
        builder.Register(context => context.ResolveNamed<ILifetimeScope>(SchedulerScope).ResolveNamed<ProcessingStageScheduler>(SchedulerScope))
            .As<IProcessingStageScheduler>().AsSelf().SingleInstance().ExternallyOwned();
        builder.RegisterType<PriraTor.WebApps.Web.Bootstrap.ProcessingStageSchedulerService>().As<IHostedService>().SingleInstance();
    }
}
