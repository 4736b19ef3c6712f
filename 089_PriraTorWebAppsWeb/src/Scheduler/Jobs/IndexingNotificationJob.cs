/*
 * Runs one notification dispatch per execution and then replaces its own trigger with a one-off
 * trigger. The delay is read from the cached settings at that moment, so a changed interval takes
 * effect from the following run. Failures are logged and rethrown, but the rescheduling in the
 * finally block still happens.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Indexing.Notifications;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

/// <summary>
/// Sends the pending indexing notifications, then puts itself on again after the notification settings' pending-check
/// interval (seconds).
/// </summary>
[DisallowConcurrentExecution]
public class IndexingNotificationJob : IJob
{
    private readonly INotificationIssuer _notifications;
    private readonly SettingsManager _settings;
    private readonly ILogger _logger;

    public IndexingNotificationJob(INotificationIssuer notifications, SettingsManager settings, ILogger<IndexingNotificationJob> logger)
    {
        _notifications = notifications;
        _settings = settings;
        _logger = logger;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        _logger.LogDebug("Indexing notification dispatcher executing");
        try
        {
            // Dispatch is given no cancellation token, so a running dispatch is not interrupted by
            // the scheduler.
            await _notifications.Dispatch();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failure in sending notifications");
            throw;
        }
        finally
        {
            // The current trigger is replaced by key. For example, with CheckPendingInterval 30, a
            // run that finishes at time T next fires at T plus 30 seconds. Rescheduling in finally
            // keeps the job alive even after a failed dispatch.
            var nextRun = await context.Scheduler.RescheduleJob(context.Trigger.Key,
                TriggerBuilder.Create().StartAt(DateTimeOffset.UtcNow.AddSeconds(_settings.Cached.NotificationSettings.CheckPendingInterval)).Build(),
                context.CancellationToken);
            _logger.LogDebug("Scheduling to run at {nextRun}", nextRun);
        }
    }
}
