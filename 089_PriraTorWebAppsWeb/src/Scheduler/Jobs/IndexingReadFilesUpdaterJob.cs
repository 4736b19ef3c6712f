using PriraTor.WebApps.Indexing.ReadModel;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

/// <summary>
/// Fills in the read model's file details that are not cached yet (new or reactivated items).
/// </summary>
[DisallowConcurrentExecution]
public class IndexingReadFilesUpdaterJob : IJob
{
    private readonly CachedFilesUpdater _updater;
    private readonly ILogger _logger;

    public IndexingReadFilesUpdaterJob(CachedFilesUpdater updater, ILogger<IndexingReadFilesUpdaterJob> logger)
    {
        _updater = updater;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        try
        {
            await _updater.Run(context.CancellationToken);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failure in updating read files");
            throw;
        }
    }
}
