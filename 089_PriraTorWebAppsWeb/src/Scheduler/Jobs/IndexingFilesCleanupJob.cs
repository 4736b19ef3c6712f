/*
 * Removes old indexing files when recycling is enabled in the cached settings. After every run it
 * reschedules itself for the start of the next local day, whether the cleanup was enabled,
 * succeeded or threw.
 */
using System;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Indexing.Services;
using Microsoft.Extensions.Logging;
using Quartz;


namespace PriraTor.WebApps.Web.Scheduler.Jobs;

public class IndexingFilesCleanupJob : IJob
{
    private readonly IRecyclingService _recyclingService;
    private readonly ILogger _logger;
    private readonly SettingsManager _settings;

    public IndexingFilesCleanupJob(
        IRecyclingService recyclingService,
        SettingsManager settings,
        ILogger<IndexingFilesCleanupJob> logger)
    {
        _settings = settings;
        _logger = logger;
        _recyclingService = recyclingService;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        try
        {
            // The setting is read on every run, so turning recycling on or off takes effect at the
            // next daily firing.
            if (_settings.Cached.IndexingRecyclingConfiguration.Enabled)
            {
                _logger.LogInformation("Invoking indexing recycling cleanup");
                await _recyclingService.RemoveOldFiles(context.CancellationToken);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e,"Failure in cleaning up files");
            //throw so that it retries
            throw;
        }
        finally
        {
            // Now.Date is local midnight at the start of today, so adding one day targets the
            // coming midnight. For example, a run at 14:30 fires next at 00:00 the following day.
            var nextRun = await context.Scheduler.RescheduleJob(
                context.Trigger.Key,
                TriggerBuilder.Create().StartAt(DateTimeOffset.Now.Date.AddDays(1)).Build(), // Need to pass trigger object in to get param update to work
                context.CancellationToken);
        
            _logger.LogDebug("Scheduling to run at {nextRun}", nextRun);
        }
        
    }
}
