// Written for the build: the job SchedulerModule registers to run the group sync (lib/PriraTor.WebApps.GroupSync)
// on a schedule; it starts a sync when the authentication service can sync groups.
using PriraTor.WebApps.GroupSync;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

[DisallowConcurrentExecution]
public class GroupSyncJob : IJob
{
    private readonly GroupSyncService _groupSync;
    private readonly ILogger<GroupSyncJob> _logger;

    public GroupSyncJob(GroupSyncService groupSync, ILogger<GroupSyncJob> logger)
    {
        _groupSync = groupSync;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        if (!_groupSync.CanSync) return;
        _logger.LogDebug("Group sync job executing");
        await _groupSync.RunSync();
    }
}
