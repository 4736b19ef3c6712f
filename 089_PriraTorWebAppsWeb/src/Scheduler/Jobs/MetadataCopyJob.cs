// Written for the build: SchedulerModule registers this job, but its work was not shipped and the Scheduler
// schedules no jobs (nothing says how often each runs), so nothing runs it. It refuses to run rather than
// pretend to have done its work.
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

public class MetadataCopyJob : IJob
{
    public Task Execute(IJobExecutionContext context) =>
        throw new NotSupportedException("MetadataCopyJob: the job's work was not shipped");
}
