/*
 * Hands the application, user and machine details and the log folder to the on-screen event
 * logger, if one is registered under "Screen", so that it can show which instance is running and
 * query its log files.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Logging;
using PriraTor.Core.StartupAndExit;
using PriraTor.Desktop.Logging;

namespace PriraTor.Desktop.StartupAndExit;

internal class ApplyLogApplicationInfoToScreenLogger : IApplyLogApplicationInfo
{
    private readonly EventLogManager _eventLogManager;

    public ApplyLogApplicationInfoToScreenLogger(EventLogManager event_log_manager)
    {
        _eventLogManager = event_log_manager ?? throw new ArgumentNullException(nameof(event_log_manager));
    }

    public void Execute(IApplicationInfo application_info, string log_folder)
    {
        // A missing "Screen" entry and a logger that is not a ScreenLogger both leave screen null,
        // and Execute then changes nothing.
        var screen = _eventLogManager["Screen"]?.EventLogger as ScreenLogger;

        if (screen != null)
        {
            screen.LoggedApplicationInfo = new LoggedApplicationInfo
            {
                ApplicationDescription = $"{application_info.ApplicationInstanceName} - {application_info.FullVersion} - {application_info.PlatformName}",
                UserName = System.Environment.UserName,
                ComputerName = System.Environment.MachineName,
                StartTime = DateTime.Now
            };

            screen.LogFilesQuery = new PriraTor.Desktop.Logging.UI.Logger.LogFilesQuery(log_folder);
        }
    }
}
