// Written for the build: Bootstrap starts this scheduler last and SchedulerModule registers it as one instance. It
// starts the container's Quartz scheduler (the one the process-manager bootstraps put their restart jobs on before it
// starts), whose jobs are resolved through the container, and puts on it, each to run at once, the jobs that put
// themselves on again after each run: thumbnail rendering (the thumbnails the thumbnail listener asks for), classification
// training (which drops its trigger while no training day is set), processor log cleanup, licence sync, reports, search
// indexing, storage-context cleanup, indexing files cleanup (next midnight), notification dispatch (the notification
// settings' pending-check seconds) and reminders (the first run only puts them on at their next remind day and time).
// The jobs that don't put themselves on again run at once and then at the interval their work implies: the imports each
// minute (the import service counts each import's FrequencyMinutes), the SMTP processor each minute too (nothing names
// its interval), the digest and in-tray summary each hour (both pick the users whose hour it is), the form cleaners
// each day (retention in days), claim release every 30 seconds (the claims' time to live), metadata copy every 5 seconds
// (as the search indexing beside it, queued by the same listener) and the read files updater every second (its run ends
// with a one-second pause); the thumbnail generator checks the existing items once, at the start. The process-manager
// and projection streamer jobs put themselves on again a quarter second after each run: the bus's denormaliser
// listeners run those streamers on each event, and the jobs take up an event a listener missed. The index rebuild is not
// put on: its work (016's RebuildDatabaseIndexesHandler) reorganises SQL Server indexes only. Every job is stored
// durably: Quartz would delete a job once its last trigger ends (the thumbnail generator after its run, reminders and
// training with no day set), and the admin API lists and runs the jobs it holds.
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
        await schedule<Jobs.IndexingFilesCleanupJob>("indexingFilesCleanup", cancellationToken);
        await schedule<Jobs.IndexingNotificationJob>("indexingNotification", cancellationToken);
        await schedule<Jobs.IndexingReminderJob>("indexingReminder", cancellationToken);
        await schedule<Jobs.IndexingThumbnailGeneratorJob>("indexingThumbnailGenerator", cancellationToken);
        await schedule<Jobs.IndexingProjectionStreamerJob>("indexingProjectionStreamer", cancellationToken);
        await schedule<Jobs.IndexingProcessManagerStreamerJob>("indexingProcessManagerStreamer", cancellationToken);
        await schedule<Jobs.FormsProcessManagerStreamerJob>("formsProcessManagerStreamer", cancellationToken);
        await schedule<Jobs.IndexingImportJob>("indexingImport", cancellationToken, TimeSpan.FromMinutes(1));
        await schedule<Jobs.SmtpProcessorJob>("smtpProcessor", cancellationToken, TimeSpan.FromMinutes(1));
        await schedule<Jobs.IndexingDigestJob>("indexingDigest", cancellationToken, TimeSpan.FromHours(1));
        await schedule<Jobs.IndexingIntraySummaryJob>("indexingIntraySummary", cancellationToken, TimeSpan.FromHours(1));
        await schedule<Jobs.FormSavedCleanupJob>("formSavedCleanup", cancellationToken, TimeSpan.FromDays(1));
        await schedule<Jobs.FormApprovedCleanerJob>("formApprovedCleaner", cancellationToken, TimeSpan.FromDays(1));
        await schedule<Jobs.FormSubmissionCleanerJob>("formSubmissionCleaner", cancellationToken, TimeSpan.FromDays(1));
        await schedule<Jobs.FormSessionCleanerJob>("formSessionCleaner", cancellationToken, TimeSpan.FromDays(1));
        await schedule<Jobs.ClaimKeepAliveJob>("claimKeepAlive", cancellationToken, TimeSpan.FromSeconds(30));
        await schedule<Jobs.MetadataCopyJob>("metadataCopy", cancellationToken, TimeSpan.FromSeconds(5));
        await schedule<Jobs.IndexingReadFilesUpdaterJob>("indexingReadFilesUpdater", cancellationToken, TimeSpan.FromSeconds(1));
    }

    private Task schedule<TJob>(string name, CancellationToken cancellationToken, TimeSpan? every = null) where TJob : IJob =>
        _scheduler.ScheduleJob(JobBuilder.Create<TJob>().WithIdentity(name).StoreDurably().Build(), every == null ? TriggerBuilder.Create().StartNow().Build()
            : TriggerBuilder.Create().StartNow().WithSimpleSchedule(x => x.WithInterval(every.Value).RepeatForever()).Build(), cancellationToken);
}
