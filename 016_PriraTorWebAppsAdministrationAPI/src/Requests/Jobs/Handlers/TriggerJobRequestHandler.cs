/*
 * Fires a Quartz job at once, by name. A JobKey built from a name alone uses Quartz's default
 * group, so only a job in that group is addressed.
 */
using MediatR;
using Quartz;

namespace PriraTor.WebApps.Administration.API.Requests.Jobs.Handlers;

public class TriggerJobRequestHandler : IRequestHandler<TriggerJobRequest>
{
    private readonly IScheduler _scheduler;

    public TriggerJobRequestHandler(IScheduler scheduler)
    {
        _scheduler = scheduler;
    }

    public async Task Handle(TriggerJobRequest request, CancellationToken cancellationToken)
    {
        await _scheduler.TriggerJob(new JobKey(request.JobName), cancellationToken);
    }
}
