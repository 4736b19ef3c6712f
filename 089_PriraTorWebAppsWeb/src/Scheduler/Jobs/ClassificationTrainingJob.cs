/*
 * Runs scheduled training of classification models for each eligible page and then chains its own
 * next firing. Execute checks the cached classification settings and the licence module, then
 * trains every enabled page that has scheduled training turned on. In its finally block it asks
 * getNextTime for the earliest upcoming configured weekday and time in the system time zone. When
 * one exists, triggerNextRun replaces the current trigger with a single-fire trigger at that
 * moment, so each run sets up the next whether it succeeded or failed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Classification;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Classification;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Classification;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.App.Classification;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Licensing;
using Microsoft.Extensions.Logging;
using NodaTime;
using NodaTime.Extensions;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

public class ClassificationTrainingJob : IJob
{
    private readonly IPageManagementService _pageManagement;
    private readonly SettingsManager _settings;
    private readonly ILogger<ClassificationTrainingJob> _logger;
    private readonly ClassificationService _classificationService;
    private readonly ILicenseManager _licenseManager;

    private static bool _firstRun;

    public ClassificationTrainingJob(
        IPageManagementService pageManagement,
        SettingsManager settings,
        ILogger<ClassificationTrainingJob> logger,
        ClassificationService classificationService, 
        ILicenseManager licenseManager)
    {
        _pageManagement = pageManagement;
        _settings = settings;
        _logger = logger;
        _classificationService = classificationService;
        _licenseManager = licenseManager;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        try
        {
            if (_firstRun)
            {
                return;
            }

            // Settings come from the cached snapshot. When scheduling is disabled the method
            // returns here, but the finally block still computes and sets the next run.
            var classificationSettings = _settings.Cached.ClassificationConfiguration;
            if (!classificationSettings.ScheduleEnabled) return;
            
            // Training needs the licence to contain a module keyed DCA and that module to be
            // enabled. A missing or disabled module ends the run quietly, without an error.
            if (!_licenseManager.TryGetModule("DCA", out var module) || !module.Enabled)
            {
                return;
            }

            // Only LegacyClassificationPage entries are considered, unwrapped to their inner Page.
            // The query is lazy and is evaluated when the loop starts.
            var dcaPages = _pageManagement.GetPages()
                .OfType<LegacyClassificationPage>().Select(p => p.Page)
                .Where(y => y.Enabled && y.ScheduledTrainingEnabled);

            foreach (var page in dcaPages)
            {
                // Each page is trained inside its own try, so a failing page is logged and the
                // remaining pages are still trained.
                try
                {
                    await _classificationService.BuildAndTrainModel(page.Id);
                }
                catch (Exception e)
                {
                    _logger.LogError(e,"An error occurred during scheduled training");
                }
            }
        }
        catch(Exception e)
        {
            // Errors outside the per-page loop are logged and rethrown. The finally block below
            // still runs, so the next firing is scheduled before the exception leaves Execute.
            _logger.LogError(e,"Failure in training");
            //throw so that it retries
            throw;
        }
        finally
        {

            // If no valid training day is configured, getNextTime returns false and this run sets
            // no new trigger.
            if (getNextTime(out var remindAt))
            {
                await triggerNextRun(context, remindAt);
            }
            
        }
    }

    /// <summary>
    /// Computes the earliest next training moment from TrainingTime and TrainingDays. It uses the
    /// system default tz database zone both for reading the clock and for converting the result
    /// back to an offset.
    /// </summary>
    private bool getNextTime(out DateTimeOffset remindAt)
    {
        remindAt = default;
        var time = _settings.Cached.ClassificationConfiguration.TrainingTime;
        var currentTime = SystemClock.Instance.InTzdbSystemDefaultZone().GetCurrentLocalDateTime();
        
        // Day names are parsed case-insensitively into IsoDayOfWeek. Anything that fails to parse
        // becomes None and is dropped below, so a list of only invalid names yields no candidates.
        var parsedTaskDays = _settings.Cached.ClassificationConfiguration.TrainingDays
            .Select(d => Enum.TryParse(typeof(IsoDayOfWeek), d, true, out var isoDay) ? (IsoDayOfWeek)isoDay : IsoDayOfWeek.None);
        
        // build set of possible next times
        var nextTimes = parsedTaskDays
            .Where(d => d != IsoDayOfWeek.None)
            .Select(day => {
                // Next returns a date strictly after today, so for any other weekday this gives
                // the coming occurrence of that day.
                if (currentTime.DayOfWeek != day)
                {
                    return currentTime.Date.Next(day).At(time); // it's not today, soit's every next day of the week.
                }

                // On the configured day itself, a time already reached (equal counts) pushes the
                // run a week ahead, and a later time keeps it today. Example: on Tuesday at 10:00
                // with time 02:00, the Tuesday candidate becomes the following Tuesday at 02:00.
                if (time <= currentTime.TimeOfDay)
                {
                    return currentTime.Date.Next(day).At(time); // we've done it today, so schedule it next week.
                }

                return currentTime.Date.At(time);
            }).ToArray();

        if (!nextTimes.Any())
        {
            //nowhere to go, asked to run on some invalid description of days
            return false;
        }

        // The earliest candidate wins. Continuing the example with days Monday and Tuesday, the
        // coming Monday at 02:00 beats next Tuesday. InZoneLeniently maps a local time that falls
        // in a daylight-saving gap or overlap to a real instant instead of throwing.
        remindAt = nextTimes.Min().InZoneLeniently(DateTimeZoneProviders.Tzdb.GetSystemDefault()).ToDateTimeOffset();
        return true;
    }

    //Trigger the next run whether we succeed or fail since each run procs another "chained" trigger
    private async Task triggerNextRun(IJobExecutionContext context, DateTimeOffset time)
    {
        // RescheduleJob swaps the firing trigger for a new one starting at the given time. It
        // returns the new trigger's first fire time, or null if that trigger will never fire, and
        // that value is what gets logged.
        var nextRun = await context.Scheduler.RescheduleJob(
            context.Trigger.Key,
            TriggerBuilder.Create().StartAt(time).Build(), // Need to pass trigger object in to get param update to work
            context.CancellationToken);
        
        _logger.LogInformation("Scheduling to run at {nextRun}", nextRun);
        _firstRun = false;
    }
}
