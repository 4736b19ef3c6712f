// Written for the build: Bootstrap starts this scheduler last and SchedulerModule registers it as one instance,
// with the job types it runs resolved through the container. It makes the Quartz scheduler and starts it.
using Quartz;
using Quartz.Impl;
using Quartz.Spi;

namespace PriraTor.WebApps.Web.Scheduler;

public class Scheduler
{
    private readonly IJobFactory? _jobFactory;
    private IScheduler? _scheduler;

    public Scheduler(IJobFactory? jobFactory = null)
    {
        _jobFactory = jobFactory;
    }

    public async Task Start(CancellationToken cancellationToken = default)
    {
        _scheduler ??= await new StdSchedulerFactory().GetScheduler(cancellationToken);
        if (_jobFactory is not null)
            _scheduler.JobFactory = _jobFactory;
        await _scheduler.Start(cancellationToken);
    }
}
