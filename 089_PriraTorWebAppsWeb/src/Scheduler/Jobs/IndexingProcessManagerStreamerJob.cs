/*
 * Runs one projection pass of the process manager streamer per firing, then reschedules itself as
 * a one-off trigger a configured number of milliseconds later, forming a polling loop. Errors and
 * cancellation are logged, not rethrown, so one failed pass does not end the loop.
 */
using PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

public class IndexingProcessManagerStreamerJob : IJob
{
   private readonly int _interval;
   private readonly ILogger<IndexingProcessManagerStreamerJob> _logger;
   
   private static readonly int DefaultInterval = 250;
   
   private readonly ProcessManagerStreamer _streamer;

   public IndexingProcessManagerStreamerJob(
      ProcessManagerStreamer streamer,
      ILogger<IndexingProcessManagerStreamerJob> logger,
      IConfiguration configuration)
   {
      _streamer = streamer;
      _logger = logger;
      
      var intervalConfiguration = configuration.GetSection("apps:indexing:processManager:interval");
      // The apps:indexing:processManager:interval value, in milliseconds, is used when present;
      // otherwise 250.
      _interval = intervalConfiguration.Exists()
         ? intervalConfiguration.Get<int>()
         : DefaultInterval;
   }
   
   public async Task Execute(IJobExecutionContext context)
   {
      try
      {
         _logger.LogDebug("Triggering projection interval");
         await _streamer.Project(context.CancellationToken);
         _logger.LogDebug("Projection interval completed");
      }
      catch (OperationCanceledException)
      {
         _logger.LogInformation("Projection interval cancelled");
      }
      catch (Exception e)
      {
         _logger.LogError(e, "Projection interval failed");
      }
      finally
      {
         // Runs in finally, so the next pass is scheduled after success, failure or cancellation.
         // The delay counts from the end of this pass: with 250 ms and a one-second pass, passes
         // start about 1.25 s apart.
         var tfb = await context.Scheduler.RescheduleJob(
            context.Trigger.Key,
            TriggerBuilder.Create()
               .StartAt(DateTimeOffset.UtcNow.AddMilliseconds(_interval))
               .Build(),
            context.CancellationToken);
         _logger.LogDebug("Scheduling to run at {nextRun}", tfb);
      }
   }
}
