/*
 * Wires the app's Quartz scheduling into Autofac. It registers the app's own Scheduler as a
 * singleton, plus the Autofac-backed job factory module, one Quartz IScheduler that creates jobs
 * through that factory, and the job types. Quartz asks the job factory for a job instance each
 * time a trigger fires. All jobs except IndexingImportJob are therefore registered per dependency,
 * so each run gets a fresh object with fresh dependencies.
 */
using Autofac;
using PriraTor.WebApps.Web.Scheduler;
using PriraTor.WebApps.Web.Scheduler.Jobs;

namespace PriraTor.WebApps.Web.Injection
{
    public class SchedulerModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder
                .RegisterType<Scheduler.Scheduler>()
                .AsSelf()
                .SingleInstance();

            // This module supplies the IJobFactory that the scheduler registration below resolves,
            // so it must be registered for that resolve to succeed.
            builder.RegisterModule(new Autofac.Extras.Quartz.QuartzAutofacFactoryModule());

            // The one Quartz scheduler of the app, with the container's job factory; jobs may be put on it before it starts.
            builder.Register(context =>
                {
                    // GetScheduler is waited on synchronously, blocking the resolving thread until
                    // the scheduler exists. This happens once, at first resolve, since the
                    // registration is a single instance.
                    var scheduler = new Quartz.Impl.StdSchedulerFactory().GetScheduler().GetAwaiter().GetResult();
                    // Setting JobFactory replaces Quartz's default reflection-based factory, so
                    // jobs receive their constructor dependencies from the container.
                    scheduler.JobFactory = context.Resolve<Quartz.Spi.IJobFactory>();
                    return scheduler;
                })
                .As<Quartz.IScheduler>()
                .SingleInstance();

            // These two jobs omit AsSelf, but Autofac exposes a type as itself by default, so they
            // resolve the same way as the others.
            builder.RegisterType<IndexingProjectionStreamerJob>().InstancePerDependency();
            builder.RegisterType<IndexingProcessManagerStreamerJob>().InstancePerDependency();

            builder.RegisterType<ThumbnailRenderingJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<IndexingThumbnailGeneratorJob>().AsSelf().InstancePerDependency();

            builder.RegisterType<IndexingReadFilesUpdaterJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<IndexingReminderJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<IndexingDigestJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<IndexingNotificationJob>().AsSelf().InstancePerDependency();

            builder.RegisterType<FormSessionCleanerJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<FormSavedCleanupJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<FormsProcessManagerStreamerJob>().AsSelf().InstancePerDependency();

            builder.RegisterType<ClaimKeepAliveJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<ClassificationTrainingJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<RebuildIndexesJob>().AsSelf().InstancePerDependency();
            builder.RegisterType<StorageContextCleanupJob>().AsSelf().InstancePerDependency();

            builder.RegisterType<IndexingLogCleanupJob>().AsSelf().InstancePerDependency();
            
            builder.RegisterType<MetadataCopyJob>().AsSelf().InstancePerDependency();

            builder.RegisterType<SearchServiceIndexJob>().AsSelf().InstancePerDependency();

            builder.RegisterType<RunReportsJob>().AsSelf().InstancePerDependency();

            builder.RegisterType<GroupSyncJob>().AsSelf().InstancePerDependency();

            // TypedParameter fills the constructor parameter of type string with the stored-forms
            // folder, passed as written with its ~/ prefix, and both cleaners get the same path.
            builder.RegisterType<FormApprovedCleanerJob>().AsSelf().WithParameter(TypedParameter.From("~/App_Data/_internal/forms/stored")).InstancePerDependency();
            builder.RegisterType<FormSubmissionCleanerJob>().AsSelf().WithParameter(TypedParameter.From("~/App_Data/_internal/forms/stored")).InstancePerDependency();

            builder.RegisterType<IndexingFilesCleanupJob>().AsSelf().InstancePerDependency();
            
            // The only job kept as a single instance, so every firing reuses the same object and
            // any fields it holds carry over between runs.
            builder.RegisterType<IndexingImportJob>().AsSelf().SingleInstance();

            builder.RegisterType<LicenseSyncJob>().AsSelf().InstancePerDependency();
            
            builder.RegisterType<IndexingIntraySummaryJob>().AsSelf().InstancePerDependency();
        }
    }
}
