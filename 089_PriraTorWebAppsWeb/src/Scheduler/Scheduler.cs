// Written for the build: Bootstrap starts this scheduler last and SchedulerModule registers it as one instance. It
// starts the container's Quartz scheduler (the one the process-manager bootstraps put their restart jobs on before it
// starts), whose jobs are resolved through the container, and puts on it, each to run at once, the jobs that put
// themselves on again after each run: thumbnail rendering (the thumbnails the thumbnail listener asks for), classification
// training (which drops its trigger while no training day is set), processor log cleanup, licence sync, reports, search
// indexing and storage-context cleanup (each job reads its own settings on each run). The process-manager and projection
// streamer jobs are not put on: the bus's denormaliser listeners already run those streamers on each event. The indexing
// files cleanup is not put on either: its recycling query cannot run on the SQLite store, so it would fail each run.
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler;

public class Scheduler
{
    private readonly IScheduler _scheduler;

    public Scheduler(IScheduler scheduler)
    {
        _scheduler = scheduler;
    }

    public async Task Start(CancellationToken cancellationToken = default)
    {
        await _scheduler.Start(cancellationToken);
        await schedule<Jobs.ThumbnailRenderingJob>("thumbnailRendering", cancellationToken);
        await schedule<Jobs.ClassificationTrainingJob>("classificationTraining", cancellationToken);
        await schedule<Jobs.IndexingLogCleanupJob>("indexingLogCleanup", cancellationToken);
        await schedule<Jobs.LicenseSyncJob>("licenseSync", cancellationToken);
        await schedule<Jobs.RunReportsJob>("runReports", cancellationToken);
        await schedule<Jobs.SearchServiceIndexJob>("searchServiceIndex", cancellationToken);
        await schedule<Jobs.StorageContextCleanupJob>("storageContextCleanup", cancellationToken);
    }

    private Task schedule<TJob>(string name, CancellationToken cancellationToken) where TJob : IJob =>
        _scheduler.ScheduleJob(JobBuilder.Create<TJob>().WithIdentity(name).Build(), TriggerBuilder.Create().StartNow().Build(), cancellationToken);
}
