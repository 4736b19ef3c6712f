using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Indexing.Notifications;
using Microsoft.Extensions.Logging;
using NodaTime;
using NodaTime.Extensions;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

/// <summary>
/// Sends the indexing reminders, then chains its own next trigger at the notification settings' remind time on the
/// next remind day. The run at the start only puts the job on; with no valid remind day no further run is put on.
/// </summary>
[DisallowConcurrentExecution]
public class IndexingReminderJob : IJob
{
    private static bool isFirstRun = true;
    private readonly INotificationIssuer _notifications;
    private readonly SettingsManager _settings;
    private readonly ILogger _logger;

    public IndexingReminderJob(INotificationIssuer notifications, SettingsManager settings, ILogger<IndexingReminderJob> logger)
    {
        _notifications = notifications;
        _settings = settings;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        try
        {
            if (isFirstRun)
                isFirstRun = false;
            else
                await _notifications.SendReminders();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failure in sending reminders");
            throw;
        }
        finally
        {
            var time = _settings.Cached.NotificationSettings.RemindTime;
            var now = SystemClock.Instance.InTzdbSystemDefaultZone().GetCurrentLocalDateTime();
            var nextTimes = _settings.Cached.NotificationSettings.RemindDays
                .Select(d => Enum.TryParse(typeof(IsoDayOfWeek), d, true, out var day) ? (IsoDayOfWeek)day : IsoDayOfWeek.None)
                .Where(day => day != IsoDayOfWeek.None)
                .Select(day => now.DayOfWeek == day && time > now.TimeOfDay ? now.Date.At(time) : now.Date.Next(day).At(time)).ToArray();
            if (nextTimes.Any())
            {
                var nextRun = await context.Scheduler.RescheduleJob(context.Trigger.Key,
                    TriggerBuilder.Create().StartAt(nextTimes.Min().InZoneLeniently(DateTimeZoneProviders.Tzdb.GetSystemDefault()).ToDateTimeOffset()).Build(),
                    context.CancellationToken);
                _logger.LogDebug("Scheduling to run at {nextRun}", nextRun);
            }
        }
    }
}
