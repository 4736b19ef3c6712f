/*
 * Lists the jobs known to the Quartz scheduler in any group, each with its next fire time and how
 * long remains until then. The handler asks the scheduler for all job keys and then for each job's
 * triggers, building one JobDetailInfo per job.
 */
using MediatR;
using Quartz;
using Quartz.Impl.Matchers;

namespace PriraTor.WebApps.Administration.API.Requests.Jobs.Handlers;

public class GetJobsRequestHandler : IRequestHandler<GetJobsRequest, ICollection<JobDetailInfo>>
{
    private readonly IScheduler _scheduler;

    public GetJobsRequestHandler(IScheduler scheduler)
    {
        _scheduler = scheduler;
    }

    public async Task<ICollection<JobDetailInfo>> Handle(GetJobsRequest request, CancellationToken cancellationToken)
    {
        var results = new List<JobDetailInfo>();
        foreach (var job in await _scheduler.GetJobKeys(GroupMatcher<JobKey>.AnyGroup(), cancellationToken))
        {
            var triggers = await _scheduler.GetTriggersOfJob(job, cancellationToken);
            // A job with no trigger (a durable one whose last run is over) has no next run.
            var next = triggers.FirstOrDefault()?.GetNextFireTimeUtc();
            // Only the first trigger returned is read. RunIn is the TimeSpan text, for example
            // about "01:30:00" for a run 90 minutes away, and empty when there is no next run.
            results.Add(new JobDetailInfo
            {
                JobName = job.Name,
                NextRunDateTime = next,
                RunIn = (next - DateTimeOffset.UtcNow)?.ToString() ?? string.Empty
            });
        }

        return results;
    }
}

public class JobDetailInfo
{
    public string JobName { get; set; }

    public DateTimeOffset? NextRunDateTime { get; set; }

    public string RunIn { get; set; }
}
