/*
 * Deletes old indexing log files from three fixed log folders, each with its own retention age
 * from the ProcessorLogCleanup configuration section, then removes emptied subfolders. Execute
 * handles the folders in turn, skipping any that does not exist, and calls purgeEmptyDirectory
 * after deleting files from each. Whatever the outcome, the finally block calls triggerNextRun,
 * which replaces the current trigger with a one-off trigger shortly after the next local midnight,
 * so each run schedules the next.
 */
using PriraTor.WebApps.Administration.Infrastructure.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using NodaTime;
using NodaTime.Extensions;
using Quartz;
using System.IO.Abstractions;
using System.Threading;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

[DisallowConcurrentExecution]
public class IndexingLogCleanupJob : IJob
{
   public IConfiguration _configuration { get; }
   private readonly IFileSystem _fileSystem;
   private readonly ILogger<IndexingLogCleanupJob> _logger;
   private const string preProcessingLogsDir = "~/App_Data/_internal/indexing/preProcessing/logs";
   private const string processingLogsDir = "~/App_Data/_internal/indexing/processing/logs";
   private const string importLogsDir = "~/App_Data/_internal/indexing/imports/logs";
   private ConfigurationService _configurationService;

   public IndexingLogCleanupJob(
      IFileSystem fileSystem,
      ILogger<IndexingLogCleanupJob> logger,
      IConfiguration configuration,
      ConfigurationService configurationService)
   {
      _fileSystem = fileSystem;
      _logger = logger;
      _configuration = configuration;
      _configurationService = configurationService;
   }


   public async Task Execute(IJobExecutionContext context)
   {
      _logger.LogInformation("Running processor log cleanup");
      try
      {
         var cleanupConfig = _configuration.GetSection("ProcessorLogCleanup");
         // Files are kept or deleted by CreationTime against now minus the configured days: with
         // the default 90, a file created 91 days ago is deleted and one created 89 days ago is
         // kept. AllDirectories includes files in nested folders.
         if (_fileSystem.DirectoryInfo.FromDirectoryName(preProcessingLogsDir).Exists)
         {
            var preProcessingDays = cleanupConfig.GetValue("PreProcessingDays", 90);
            _logger.LogInformation($"Cleaning up pre processor logs to remove logs older than {preProcessingDays} days");
            var filesToClear = _fileSystem.DirectoryInfo.FromDirectoryName(preProcessingLogsDir)
               .GetFiles("*", System.IO.SearchOption.AllDirectories)
               .Where(f => f.CreationTime < DateTime.Now.AddDays(-preProcessingDays));
            foreach (var file in filesToClear)
            {
               file.Delete();
            }

            purgeEmptyDirectory(preProcessingLogsDir);
         }
         if (_fileSystem.DirectoryInfo.FromDirectoryName(processingLogsDir).Exists)
         {
            var processingDays = cleanupConfig.GetValue("ProcessingDays", 90);
            _logger.LogInformation($"Cleaning up processor logs to remove logs older than {processingDays} days");
            var filesToClear = _fileSystem.DirectoryInfo.FromDirectoryName(processingLogsDir)
               .GetFiles("*", System.IO.SearchOption.AllDirectories)
               .Where(f => f.CreationTime < DateTime.Now.AddDays(-processingDays));
            foreach (var file in filesToClear)
            {
               file.Delete();
            }
            purgeEmptyDirectory(processingLogsDir);
         }
         if (_fileSystem.DirectoryInfo.FromDirectoryName(importLogsDir).Exists)
         {
            // Import logs default to 30 days of retention, shorter than the 90 used for the other
            // two folders.
            var importDays = cleanupConfig.GetValue("ImportDays", 30);
            _logger.LogInformation($"Cleaning up import logs to remove logs older than {importDays} days");
            var filesToClear = _fileSystem.DirectoryInfo.FromDirectoryName(importLogsDir)
               .GetFiles("*", System.IO.SearchOption.AllDirectories)
               .Where(f => f.CreationTime < DateTime.Now.AddDays(-importDays));
            foreach (var file in filesToClear)
            {
               file.Delete();
            }
            purgeEmptyDirectory(importLogsDir);
         }
      }
      catch (Exception e)
      {
         _logger.LogError(e, "Error occurred when cleaning up processor logs");
         // Rethrown so Quartz sees the failure, but the finally block still schedules the next run
         // before the exception leaves.
         throw;
      }
      finally
      {
         _logger.LogInformation("Processor log cleanup completed");
         await triggerNextRun(context);
      }
   }

   /// <summary>
   /// Trigger the next run of the job based on the next scheduled time.
   /// </summary>
   private async Task triggerNextRun(IJobExecutionContext context)
   {
      // Uses the server's default time zone, so the midnight computed below is local midnight, not
      // UTC.
      var now = SystemClock.Instance.InTzdbSystemDefaultZone().GetCurrentLocalDateTime();
      var randomAddition = new Random().Next(100, 1000); // scheduler is configured to run at midnight plus 100-1000 secs, safeguard if server is busy

      // Random.Next excludes its upper bound, so the offset is 100 to 999 seconds; at 14:30 with
      // an offset of 500, the next run is 00:08:20 the following day.
      var nextRun = now.Date.AtMidnight().PlusDays(1).PlusSeconds(randomAddition);
      // InZoneLeniently maps a local time that falls in a daylight-saving gap or overlap to a
      // valid instant instead of throwing.
      var nextTime = nextRun.InZoneLeniently(DateTimeZoneProviders.Tzdb.GetSystemDefault()).ToDateTimeOffset();

      var nextTrigger = TriggerBuilder.Create()
         .StartAt(nextTime)
         .Build();

      // Replaces the trigger that fired this run; the returned value is the new first fire time,
      // or null if that trigger no longer exists.
      var tfb = await context.Scheduler.RescheduleJob(context.Trigger.Key, nextTrigger, context.CancellationToken);
      _logger.LogDebug("Scheduling to run at {nextRun}", tfb);
   }

   /// <summary>
   /// Recursively purge empty directories (not in azure mode)
   /// </summary>
   private void purgeEmptyDirectory(string startLocation)
   {
      // In Azure mode only files are deleted by Execute; empty folders are left in place.
      if (_configurationService.IsAzureMode) {
         _logger.LogDebug("Skipping purging empty directories for " + startLocation +" as we are running in Azure mode.");
         return;
      }
      _logger.LogDebug("Purging empty directories for " + startLocation);
      // Only subfolders are candidates for deletion; the log folder passed in from Execute is
      // never removed itself.
      foreach (var directory in _fileSystem.Directory.GetDirectories(startLocation)) {
         // Recursing before the emptiness check lets a folder that held only empty subfolders be
         // deleted in the same pass.
         purgeEmptyDirectory(directory);
         if (_fileSystem.Directory.GetFiles(directory).Length == 0 && _fileSystem.Directory.GetDirectories(directory).Length == 0) {
            _fileSystem.Directory.Delete(directory, false);
         }
      }
   }
}
