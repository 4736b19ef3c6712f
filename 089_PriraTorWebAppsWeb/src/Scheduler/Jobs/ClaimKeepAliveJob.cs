/*
 * Runs the claim cleanup as a Quartz job, passing the job's cancellation token through. Any
 * failure is logged and then rethrown so that Quartz records the run as failed.
 * DisallowConcurrentExecution keeps two runs of this job from overlapping.
 */
using PriraTor.WebApps.Indexing.Services;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

/// <summary>
/// Releases the claims whose heartbeats have stopped.
/// </summary>
[DisallowConcurrentExecution]
public class ClaimKeepAliveJob : IJob
{
    private readonly ClaimKeepAlive _keepAlive;
    private readonly ILogger _logger;

    public ClaimKeepAliveJob(ClaimKeepAlive keepAlive, ILogger<ClaimKeepAliveJob> logger)
    {
        _keepAlive = keepAlive;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        _logger.LogDebug("Claim keep alive executing");
        try
        {
            await _keepAlive.Clean(context.CancellationToken);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failure in releasing claims");
            throw;
        }
    }
}
