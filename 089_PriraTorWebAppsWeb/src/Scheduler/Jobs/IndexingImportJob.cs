/*
 * Runs the indexing imports and uses a static flag to skip a firing while an earlier run in the
 * same process is still going.
 */
using System.Threading.Tasks;
using PriraTor.WebApps.Indexing.Import;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

public class IndexingImportJob : IJob
{
    private readonly IndexingImportService _importService;
    private readonly ILogger _logger;

    /// <summary>
    /// Because it is static, the flag is shared by every instance of this job class in the process.
    /// </summary>
    private static bool isRunning;

    public IndexingImportJob(IndexingImportService importService, ILogger<IndexingImportJob> logger)
    {
        _importService = importService;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        if (isRunning)
        {
            _logger.LogWarning("Importer already running, skipping.");
            // Returning before the try means a skipped call never reaches finally, so it leaves
            // the running import's flag set.
            return;
        }

        try
        {
            isRunning = true;
            await _importService.RunImports(context.CancellationToken);
        }
        catch (System.Exception e)
        {
            _logger.LogError(e,"Failure in importer");
            //throw so that it retries
            throw;
        }
        finally
        {
            // The flag is cleared after success or failure, so a failed import does not block
            // later runs.
            isRunning = false;
        }
    }
}
