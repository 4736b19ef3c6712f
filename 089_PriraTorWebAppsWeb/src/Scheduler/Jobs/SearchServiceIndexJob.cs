/*
 * Keeps a search index current as a Quartz job: the first run in the process indexes all items,
 * and later runs index only queued items. After every run, whether it succeeds or fails, the job
 * replaces its own trigger with a one-shot trigger five seconds later, so runs chain instead of
 * following a fixed schedule.
 */
using NodaTime.Extensions;
using PriraTor.WebApps.Search;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

[DisallowConcurrentExecution]
public class SearchServiceIndexJob : IJob
{
    /// <summary>
    /// Static, so it is shared by all instances of the job.
    /// </summary>
    private static bool isFirstRun = true;
    private readonly SearchService _searchService;
    private readonly ILogger _logger;

    public SearchServiceIndexJob(SearchService searchService, ILogger<SearchServiceIndexJob> logger)
    {
        _searchService = searchService;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        _logger.LogDebug("Search service index job executing");

        try
        {
            if (isFirstRun)
            {
                await _searchService.IndexAllItems();
                // Cleared only after success, so a failed full index is retried on the next run.
                isFirstRun = false;
            }
            else
            {
                await _searchService.IndexQueuedItems();
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to execute search service index job");
            // The finally block still reschedules before the exception propagates.
            throw;
        }
        finally
        {
            var currentTime = NodaTime.SystemClock.Instance.InTzdbSystemDefaultZone().GetCurrentLocalDateTime();
            var nextRun = currentTime.PlusSeconds(5);
            // InZoneLeniently resolves local times that are skipped or ambiguous at clock changes.
            await triggerNextRun(context, nextRun.InZoneLeniently(NodaTime.DateTimeZoneProviders.Tzdb.GetSystemDefault()).ToDateTimeOffset());
        }

        _logger.LogDebug("Search service index job has finished executing");
    }

    private async Task triggerNextRun(IJobExecutionContext context, DateTimeOffset time)
    {
        // Swaps the current trigger for one with no repeat, so each run queues exactly one
        // follow-up.
        var nextRun = await context.Scheduler.RescheduleJob(context.Trigger.Key,
            TriggerBuilder.Create()
                .StartAt(time)
                .Build(), context.CancellationToken);
        _logger.LogDebug("Scheduling to run at {nextRun}", nextRun);
    }
}
