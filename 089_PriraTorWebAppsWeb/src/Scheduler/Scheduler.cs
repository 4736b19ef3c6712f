// Written for the build: Bootstrap starts this scheduler last and SchedulerModule registers it as one instance. It
// starts the container's Quartz scheduler (the one the process-manager bootstraps put their restart jobs on before it
// starts), whose jobs are resolved through the container, and puts on it the thumbnail rendering job, which draws the
// thumbnails the thumbnail listener asks for and puts itself on again after each run.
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
        await _scheduler.ScheduleJob(JobBuilder.Create<Jobs.ThumbnailRenderingJob>().WithIdentity("thumbnailRendering").Build(),
            TriggerBuilder.Create().StartNow().Build(), cancellationToken);
    }
}
