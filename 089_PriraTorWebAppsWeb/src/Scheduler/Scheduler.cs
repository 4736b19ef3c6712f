// Written for the build: Bootstrap starts this scheduler last and SchedulerModule registers it as one instance. It
// starts the container's Quartz scheduler (the one the process-manager bootstraps put their restart jobs on before it
// starts), whose jobs are resolved through the container.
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
    }
}
