/*
 * Schedules due reports, runs them and, about once a day, purges old reports through the reporting
 * service, then reschedules itself after a configurable interval. Every run ends by replacing its
 * own trigger, so the interval is measured from the end of one run to the start of the next.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Reporting.Core;
using Microsoft.Extensions.Logging;
using NodaTime;
using NodaTime.Extensions;
using Quartz;
using System;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Web.Scheduler.Jobs
{
    [DisallowConcurrentExecution]
    public class RunReportsJob : IJob
    {
        private readonly SettingsManager _settings;
        private readonly ILogger _logger;
        private readonly IReportingService _reportingService;

        /// <summary>
        /// It is static so the next purge time survives across job instances in the same process.
        /// MinValue means no purge has happened yet, so the first run always purges.
        /// </summary>
        private static DateTimeOffset _purgeReportTime = DateTimeOffset.MinValue;

        public RunReportsJob(SettingsManager settings, ILogger<RunReportsJob> logger, IReportingService reportingService)
        {
            _settings = settings;
            _logger = logger;
            _reportingService = reportingService;
        }

        public async Task Execute(IJobExecutionContext context)
        {
            _logger.LogDebug("Run reports job executing");
            try
            {
                // Scheduling and running are wrapped separately, so a failure in one is logged and
                // the other still runs.
                try
                {
                    await _reportingService.ScheduleReports();
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "An error occurred while scheduling reports");
                }

                try
                {
                    await _reportingService.RunReports();
                }
                catch (Exception e)
                {
                    _logger.LogError(e, "An error occurred while running reports");
                }

                // On a first run at, say, 10:15, the purge happens and the time is set to today's
                // 00:00, then advanced to tomorrow's 00:00. Later runs purge only once that moment
                // has passed, and each purge moves it forward by a single day.
                if (_purgeReportTime < DateTimeOffset.Now)
                {
                    await _reportingService.PurgeOldReports();

                    if (_purgeReportTime == DateTimeOffset.MinValue)
                    {
                        _purgeReportTime = new DateTimeOffset(DateTimeOffset.Now.Year, DateTimeOffset.Now.Month, DateTimeOffset.Now.Day, 0, 0, 0, DateTimeOffset.Now.Offset);
                    }

                    _purgeReportTime = _purgeReportTime.AddDays(1);
                }
            }
            catch (Exception e)
            {
                // A failure from PurgeOldReports lands here, since the other two calls have their
                // own handlers. It is logged and rethrown to Quartz after the finally block has
                // rescheduled.
                _logger.LogError(e, "Failure in Run reports");
                throw;
            }
            finally
            {
                var now = SystemClock.Instance.InTzdbSystemDefaultZone().GetCurrentLocalDateTime();
                // The delay falls back to 30 seconds when no interval is available. For example, a
                // run ending at 10:00:00 with no configuration fires again at 10:00:30.
                var nextRunDateTime = now.PlusSeconds(_settings.Cached.ReportServiceConfiguration?.ReportServiceInterval ?? 30);

                await triggerNextRun(context, nextRunDateTime.InZoneLeniently(DateTimeZoneProviders.Tzdb.GetSystemDefault()).ToDateTimeOffset());
            }
            
        }
        private async Task triggerNextRun(IJobExecutionContext context, DateTimeOffset time)
        {
            // The replacement trigger starts at the given time and has no repeat schedule, so each
            // run must schedule the next one.
            DateTimeOffset? nextRun = await context.Scheduler.RescheduleJob(context.Trigger.Key, TriggerBuilder.Create().StartAt(time).Build(), context.CancellationToken);
            _logger.LogDebug("Scheduling to run at {nextRun}", nextRun);
        }
    }
}
