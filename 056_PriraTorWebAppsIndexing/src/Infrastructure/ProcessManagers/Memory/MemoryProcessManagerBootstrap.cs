/*
 * Starts in-memory process managers by replaying first and then scheduling a Quartz job that
 * restarts the indexing process managers once, ten seconds later.
 */
using PriraTor.WebApps.Indexing.ProcessManagers;
using Quartz;
using Serilog;

namespace PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.Memory;

public class MemoryProcessManagerBootstrap : IProcessManagerBootstrap
{
    private readonly IScheduler                _scheduler;
    private readonly ProcessManagerReplay      _processManagerReplay;
    private readonly ILogger                   _logger = Log.ForContext<MemoryProcessManagerBootstrap>();

    public MemoryProcessManagerBootstrap(IScheduler scheduler, ProcessManagerReplay processManagerReplay)
    {
        _scheduler = scheduler;
        _processManagerReplay = processManagerReplay;
    }

    /// <summary>
    /// Replay is awaited before the restart job is scheduled, so the job only fires after replay
    /// has finished.
    /// </summary>
    public async Task Bootstrap(CancellationToken cancellationToken)
    {
        await _processManagerReplay.Replay(cancellationToken);
        await restart(cancellationToken);
    }
    
    private async Task restart(CancellationToken cancellationToken)
    {
        var job = JobBuilder
                  .CreateForAsync<RestartIndexingProcessManagersJob>()
                  .WithIdentity("indexingProcessRestart")
                  .Build();
            
        // A trigger with no schedule fires once. With the fixed job identity, Quartz rejects a
        // second scheduling of the same job in one scheduler.
        var trigger = TriggerBuilder
                      .Create()
                      .StartAt(DateTimeOffset.UtcNow + TimeSpan.FromSeconds(10))
                      .Build();

        await _scheduler.ScheduleJob(job, trigger, cancellationToken);
    }
}
