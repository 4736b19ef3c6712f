/*
 * Quartz job that runs the thumbnail dispatcher once per execution, then reschedules itself five
 * seconds after it ends, with the time computed in UTC.
 */
using PriraTor.WebApps.FileManagement.ThumbnailGenerator;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

[DisallowConcurrentExecution]
class ThumbnailRenderingJob  : IJob
{
    private readonly ThumbnailDispatcher _dispatcher;
    private readonly ILogger _logger;

    public ThumbnailRenderingJob(ThumbnailDispatcher dispatcher, ILogger<ThumbnailRenderingJob> logger)
    {
        _dispatcher = dispatcher;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        _logger.LogDebug("Thumbnail rendering started");
        var ct = context.CancellationToken;
        // Cancellation and every other error are logged and swallowed. Quartz therefore never sees
        // this job fail, and the rescheduling in finally still runs.
        try
        {
            await _dispatcher.Run(ct);
            _logger.LogDebug("Thumbnail rendering completed");
        }
        catch (OperationCanceledException)
        {
            _logger.LogWarning("Thumbnail rendering cancelled");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occured during thumbnail rendering");
        }
        finally
        {
            // Replaces the current trigger instead of adding another one, so each pass books
            // exactly one follow-up run.
            var nextRun = await context.Scheduler.RescheduleJob(context.Trigger.Key,
                TriggerBuilder.Create()
                    .StartAt(DateTimeOffset.UtcNow.AddSeconds(5))
                    .Build(), ct);
            _logger.LogTrace("Scheduling to run at {nextRun}", nextRun);
        }
    }
}
