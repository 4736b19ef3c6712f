/*
 * Drives the forms process manager projection as a self-rescheduling polling loop. Each firing
 * calls Project once and logs cancellation and other failures without rethrowing. It then replaces
 * its own trigger with one that starts the configured number of milliseconds after this run ends.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Authentication.Common.Identity;
using PriraTor.WebApps.Common.Security;
using PriraTor.WebApps.Forms.Process_Managers;
using PriraTor.WebApps.Notifications;
using MassTransit.Configuration;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.IdentityModel.Tokens;
using Microsoft.VisualBasic;
using Quartz;
#pragma warning disable CS8714

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

public class FormsProcessManagerStreamerJob : IJob
{
    private readonly int _interval;
    private readonly ILogger<FormsProcessManagerStreamerJob> _logger;
    private readonly FormsProcessManagerStreamer _streamer;

    public FormsProcessManagerStreamerJob(FormsProcessManagerStreamer streamer, ILogger<FormsProcessManagerStreamerJob> logger, IConfiguration configuration)
    {
        _streamer = streamer;
        _logger = logger;
        var intervalConfig = configuration.GetSection("apps:forms:processManager:interval");
        // The interval in milliseconds comes from apps:forms:processManager:interval when that key
        // exists, otherwise 250. The delay is counted from when the run finishes, so with 250 a
        // run ending at time t fires again at about t plus a quarter second.
        _interval = intervalConfig.Exists() ? intervalConfig.Get<int>() : DefaultInterval;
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
            // Failures are swallowed here so the loop keeps going, and the finally block
            // reschedules after any outcome.
            _logger.LogError(e, "Projection interval failed");
        }
        finally
        {
            var nextRun = await context.Scheduler.RescheduleJob(
                context.Trigger.Key,
                TriggerBuilder.Create().StartAt(DateTimeOffset.UtcNow.AddMilliseconds(_interval)).Build(), // Need to pass trigger object in to get param update to work
                context.CancellationToken);
        
            _logger.LogDebug("Scheduling to run at {nextRun}", nextRun);
        }
    }

    private static readonly int DefaultInterval = 250;
}
