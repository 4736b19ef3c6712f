/*
 * Wires the ID counter module into the host. IdCounterManager is registered per scope, and
 * IdCountersTimerAction is registered as an ITimerAction that drives timed resets. A Quartz
 * trigger schedules CleanupRequestHistoryJob.
 */
using PriraTor.AuthorityServer.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.AuthorityServer.IdCounters;

public static class IdCountersModuleExtensions
{
    public static IServiceCollection AddIdCounterModuleServices(this IServiceCollection services, ILogger logger)
    {
        // IdCounters DB manager
        services.AddScoped<IdCounterManager>();

        // Register TimerAction to manage timed ID Counter resets
        services.AddTransient<ITimerAction, IdCountersTimerAction>();

        return services;
    }

    public static IServiceCollectionQuartzConfigurator AddIdCounterScheduledJobs(this IServiceCollectionQuartzConfigurator configurator)
    {
        // Request history cleanup job
        configurator.ScheduleJob<CleanupRequestHistoryJob>(
            trigger =>
            {
                // The first run is at the next even minute and later runs follow every 4 hours;
                // the trigger and the job share the database-maintenance group.
                trigger.WithIdentity("cleanup-id-counters-request-history-trigger", "database-maintenance")
                    .StartAt(DateBuilder.EvenMinuteDateAfterNow())
                    .WithDailyTimeIntervalSchedule(x => x.WithIntervalInHours(4));
            },
            job => { job.WithIdentity("cleanup-id-counters-request-history-job", "database-maintenance"); });

        return configurator;
    }
}
