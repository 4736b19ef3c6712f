// Written for the build: SchedulerModule registers this job. Its work, 016's RebuildDatabaseIndexesHandler (on the days
// of the database settings' reorganise schedule), reorganises the indexes of SQL Server databases only and does nothing
// on the SQLite stores this host joins, so the Scheduler does not put it on. It refuses to run rather than pretend to
// have done its work.
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

public class RebuildIndexesJob : IJob
{
    public Task Execute(IJobExecutionContext context) =>
        throw new NotSupportedException("RebuildIndexesJob: this host has no SQL Server database to reorganise");
}
