/*
 * Drives the indexing read-model projection as a self-rescheduling Quartz job: each firing runs
 * one Project pass, logs rather than rethrows failures and cancellation, then replaces its trigger
 * with a one-off trigger that fires after the configured interval.
 */
using PriraTor.WebApps.Indexing.ReadModel;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

public class IndexingProjectionStreamerJob : IJob
{
   private readonly int _interval;
   private readonly ILogger _logger;
   
   private static readonly int DefaultInterval = 250;
   
   private readonly IndexingProjectionStreamer _streamer;

   public IndexingProjectionStreamerJob(
      IndexingProjectionStreamer streamer,
      ILogger<IndexingProjectionStreamerJob> logger,
      IConfiguration configuration)
   {
      _streamer = streamer;
      _logger = logger;
      
      var intervalConfiguration = configuration.GetSection("apps:indexing:read:interval");
      // Interval in milliseconds from apps:indexing:read:interval, or 250 if that section is
      // absent.
      _interval = intervalConfiguration.Exists()
         ? intervalConfiguration.Get<int>()
         : DefaultInterval;
   }
   
   public async Task Execute(IJobExecutionContext context)
   {
      try
      {
         _logger.LogDebug("Triggering projection interval");
         await _streamer.Project(context.CancellationToken, false);
         _logger.LogTrace("Projection interval completed");
      }
      catch (OperationCanceledException)
      {
         _logger.LogWarning("Projection interval cancelled");
      }
      catch (Exception e)
      {
         _logger.LogError(e, "Projection interval failed");
      }
      finally
      {
         // Rescheduling in finally keeps the polling loop alive after errors; the next pass starts
         // the interval after this one ends, not after it began.
         var tfb = await context.Scheduler.RescheduleJob(
            context.Trigger.Key,
            TriggerBuilder.Create()
               .StartAt(DateTimeOffset.UtcNow.AddMilliseconds(_interval))
               .Build(),
            context.CancellationToken);
         _logger.LogTrace("Scheduling to run at {nextRun}", tfb);
      }
   }
}
