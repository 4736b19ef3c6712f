/*
 * Checks the cloud license and, when that check fails, refreshes license pools and throughput
 * requirements through the pool manager. Whatever the outcome, including an exception, the job
 * replaces its own trigger with one for shortly after the next local midnight, so it runs about
 * once a day.
 */
using PriraTor.WebApps.License;
using PriraTor.WebApps.License.Cloud;
using Microsoft.Extensions.Logging;
using NodaTime;
using NodaTime.Extensions;
using Quartz;
using System;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Scheduler.Jobs
{
    [DisallowConcurrentExecution]
    public class LicenseSyncJob : IJob
    {
        private readonly ILogger _logger;
        private readonly LicenseCloudService _licenseCloudService;
        private readonly ILicensePoolManager _licensePoolManager;

        public LicenseSyncJob(LicenseCloudService licenseCloudService, ILogger<LicenseSyncJob> logger, ILicensePoolManager licensePoolManager)
        {
            _licenseCloudService = licenseCloudService;
            _logger = logger;
            _licensePoolManager = licensePoolManager;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            try
            {
     
                // Pools are updated before the throughput requirement, and both happen only when
                // the check returns false.
                if (!await _licenseCloudService.CheckLicense(null, true))
                {
                    // If it succeeds all's well. If it fails, we'll attempt to update pools to check.
                    await _licensePoolManager.UpdatePools();
                    await _licensePoolManager.UpdateRequiresThroughtput();
                }

            }
            catch(Exception e)
            {
                // Errors are logged and swallowed, so the finally block still reschedules and
                // Quartz sees the run as completed.
                _logger.LogError(e, "An error occurred while syncing cloud license");
            }
            finally
            {
                await triggerNextRun(context);
            }
        }

        private async Task triggerNextRun(IJobExecutionContext context)
        {
            var now = SystemClock.Instance.InTzdbSystemDefaultZone().GetCurrentLocalDateTime();
            var random = new Random();
            int randomDelay = random.Next(100, 1000);
            // The next run is tomorrow's local midnight plus 100 to 999 seconds, because Next
            // excludes its upper bound. For example, a run at 14:30 schedules the next one for
            // between 00:01:40 and 00:16:39 the following day.
            var nextRunDateTime = now.Date.AtMidnight().PlusDays(1).PlusSeconds(randomDelay);

            // Lenient mapping resolves a local time that falls in a daylight-saving gap or overlap
            // instead of throwing.
            var zoned = nextRunDateTime.InZoneLeniently(DateTimeZoneProviders.Tzdb.GetSystemDefault());
            var offset = zoned.ToDateTimeOffset();
            // RescheduleJob swaps the current trigger, found by its key, for a one-shot trigger at
            // that time.
            var nextRun = await context.Scheduler.RescheduleJob(context.Trigger.Key, TriggerBuilder.Create().StartAt(offset).Build(), context.CancellationToken);
            _logger.LogInformation("Scheduling to run at {nextRun}", nextRun);
        }
    }
}
