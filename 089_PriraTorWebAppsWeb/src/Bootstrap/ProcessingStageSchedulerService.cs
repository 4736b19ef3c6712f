// Written for the build: the start and stop of the indexing app's processing scheduler (056), which nothing
// called. Registered by IndexingStagesModule as a hosted service, it starts with the host after the app's start, and on
// the host's stop shuts the scheduler down (its running stages cancelled, its waiting ones dropped), waiting no longer
// than the stop allows. The scheduler is made at the start, not with the hosted services: it keeps the settings' pages
// it is given, and the app's start loads them.
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;

namespace PriraTor.WebApps.Web.Bootstrap;

public class ProcessingStageSchedulerService : IHostedService
{
    private readonly Lazy<ProcessingStageScheduler> _scheduler;

    public ProcessingStageSchedulerService(Lazy<ProcessingStageScheduler> scheduler)
    {
        _scheduler = scheduler;
    }

    public Task StartAsync(CancellationToken cancellationToken) => _scheduler.Value.Startup();

    public async Task StopAsync(CancellationToken cancellationToken)
    {
        if (!_scheduler.IsValueCreated)
            return;
        try
        {
            await _scheduler.Value.Shutdown().WaitAsync(cancellationToken);
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
        }
    }
}
