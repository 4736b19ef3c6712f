/*
 * Quartz job that deletes user login logs and email logs older than a configured number of days.
 * Retention values come from the storage:LogRetention section. Each table is cleaned and saved on
 * its own. The finally block books the next run shortly after the coming local midnight, whether
 * or not cleanup failed.
 */
using NodaTime.Extensions;
using PriraTor.WebApps.Administration.Storage;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

[DisallowConcurrentExecution]
public class StorageContextCleanupJob : IJob
{
    private readonly StorageContext _storageContext;
    private readonly ILogger<StorageContextCleanupJob> _logger;
    private readonly IConfiguration _configuration;

    public StorageContextCleanupJob(StorageContext storageContext, ILogger<StorageContextCleanupJob> logger, IConfiguration configuration)
    {
        _storageContext = storageContext;
        _logger = logger;
        _configuration = configuration;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        _logger.LogInformation("Running storage context cleanup");

        try
        {
            // The keys User and Email under this section give the retention in days. A missing key
            // falls back to 90.
            var cleanupConfiguration = _configuration.GetSection("storage:LogRetention");

            // Skips the date query and the deletion entirely when the table has no rows.
            if (await _storageContext.UserLoginLogs.AnyAsync())
            {
                var days = cleanupConfiguration.GetValue("User", 90);
                _logger.LogInformation($"Cleaning up user login logs older than {days} days");
                var lower = DateTimeOffset.Now.AddDays(-days);

                var ids = await _storageContext.UserLoginLogs
                    .Where(y => y.LoginDateTime < lower)
                    .Select(y => y.Id)
                    .ToListAsync();

                if (ids.Any())
                {
                    // Stub entities that carry only the key let Entity Framework mark the rows
                    // deleted without loading them. SaveChanges then issues the deletes.
                    _storageContext.UserLoginLogs.RemoveRange(ids.Select(y => new Administration.Storage.Dto.Audit.UserLoginLog
                    {
                        Id = y
                    }));
                    // Saving per table means login-log deletions stay saved even if the email-log
                    // step later throws.
                    await _storageContext.SaveChangesAsync();
                }

            }

            if (await _storageContext.EmailLogs.AnyAsync())
            {
                var days = cleanupConfiguration.GetValue("Email", 90);
                _logger.LogInformation($"Cleaning up email logs older than {days} days");
                var lower = DateTimeOffset.Now.AddDays(-days);

                var ids = await _storageContext.EmailLogs
                    .Where(y => y.Created < lower)
                    .Select(y => y.Id)
                    .ToListAsync();

                if (ids.Any())
                {
                    _storageContext.EmailLogs.RemoveRange(ids.Select(y => new Administration.Storage.Dto.Audit.EmailLogDto
                    {
                        Id = y
                    }));
                    await _storageContext.SaveChangesAsync();
                }

            }
        }

        catch (Exception ex)
        {
            _logger.LogError(ex, "Error occurred when cleaning up storage context");
            // The error is rethrown after logging so Quartz sees the failure. The finally block
            // still reschedules the job first.
            throw;
        }
        finally
        {
            _logger.LogInformation("storage context cleanup completed");
            await triggerNextRun(context);
        }
    }

    private async Task triggerNextRun(IJobExecutionContext context)
    {
        var time = NodaTime.SystemClock.Instance.InTzdbSystemDefaultZone().GetCurrentLocalDateTime();
        // Randomly add between 100 seconds up to 1000 seconds
        int seconds = new Random().Next(100, 1000);
        // Starts from today's local midnight, moves one day ahead and adds the random offset. A
        // run at 14:30 books the next run for between 00:01:40 and 00:16:39 the following day,
        // because Next excludes 1000.
        var nextRun = time.Date.AtMidnight().PlusDays(1).PlusSeconds(seconds);
        var offset = 
            nextRun.InZoneLeniently(NodaTime.DateTimeZoneProviders.Tzdb.GetSystemDefault()).ToDateTimeOffset();
        var scheduledTime = await context.Scheduler.RescheduleJob(context.Trigger.Key,
            TriggerBuilder.Create()
                .StartAt(offset)
                .Build(), context.CancellationToken);
        _logger.LogDebug("Scheduling to run at {nextRun}", scheduledTime);
    }
}
