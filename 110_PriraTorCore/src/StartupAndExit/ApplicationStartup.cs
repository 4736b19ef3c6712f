/*
 * Runs the application's startup sequence and returns whether the program may continue. It first
 * reports any WMI failure recorded earlier by the system-info singleton. It then gets the override
 * settings file name for the current instance number and stops if there is none. Next it records
 * the executable's folder, applies the override ini, and stores the resolved common data folder in
 * the shared AppContext. It then configures logging under that folder, validates the startup
 * settings, and performs the remaining environment and service setup. Each later step relies on
 * the folder and settings values set by the earlier ones.
 */
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Environment.Windows;
using PriraTor.Core.Logging;
using PriraTor.IO;
using Microsoft.Extensions.Logging;
using PriraTor.Environment.Windows;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.StartupAndExit;

public class ApplicationStartup
{
    private readonly string _exePath;
    private readonly AppContext _appContext;
    private readonly IEventNotifier _eventNotifier;
    private readonly IApplyLogApplicationInfo _applyLogApplicationInfo;
    private readonly IStartupContextValidator _startupContextValidator;
    private readonly ILogger _logger;

    public ApplicationStartup(string exe_path, AppContext app_context, IEventNotifier event_notifier, IApplyLogApplicationInfo apply_log_folder_path, IStartupContextValidator startup_context_validator, ILogger logger)
    {
        _exePath = exe_path;
        _appContext = app_context;
        _eventNotifier = event_notifier;
        _applyLogApplicationInfo = apply_log_folder_path;
        _startupContextValidator = startup_context_validator;
        _logger = logger;
    }

    /// <summary>
    /// Returns true only when every step completes. It returns false for an empty override file
    /// name, for a failed startup validation, or for any exception, which is logged. Steps that
    /// already ran are not undone when it returns false.
    /// </summary>
    public bool InitialiseApplication()
    {
        try
        {
            // A failure of the WmiQueryException type is logged as a warning with its inner
            // exception text. Any other recorded exception type is logged as an error with its
            // full details. Startup continues in both cases.
            if (WindowsSystemInfo.Instance.WmiQueryException is WmiQueryException wmi_query_exception)
            {
                _logger.LogWarning("Error whilst retrieving information using WMI (Windows Management Instrumentation). WMI registration may be corrupt/missing or the user may not have the correct permissions. Message: " + wmi_query_exception.InnerException?.ToString());
            }
            else
            {
                if (WindowsSystemInfo.Instance.WmiQueryException != null)
                {
                    _logger.LogInformation("Reporting previous error retrieving system info");
                    _logger.LogError(WindowsSystemInfo.Instance.WmiQueryException, WindowsSystemInfo.Instance.WmiQueryException.ToString());
                }
            }
            var app_alias = Path.GetFileNameWithoutExtension(_exePath);
            var override_settings_file_name = StartupCommon.GetOverrideSettingsFileName(ApplicationInstance.ApplicationInfo.InstanceNumber);
            // A null or empty name means the current instance number maps to no override file. The
            // user is warned, naming the executable, and startup stops.
            if (string.IsNullOrEmpty(override_settings_file_name))
            {
                _eventNotifier.NotifyWarning(new NotificationEvent("Error: Invalid exe name '" + app_alias + ".exe' name detected. This is not permitted and the program will terminate", ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
                return false;
            }
            // An attached debugger only changes the wording of the "Running from" log line further
            // down.
            var is_developer_mode = System.Diagnostics.Debugger.IsAttached;

            // 1. Determine application folder for the program (from current program executable)
            var application_folder = Path.GetDirectoryName(_exePath) ?? string.Empty;
            _logger.LogInformation("Application Path = '" + application_folder + "'");
            // The application folders are set from the executable's directory before anything else
            // reads settings. The override ini is also looked up in that same directory.
            ApplicationInstance.SetApplicationFolders(application_folder);

            var common_folder_provider = new CommonDataFolderQuery(_appContext, _logger);
            // The common folder query is created before the ini reader but is only executed after
            // LoadAndApply has run. The common data folder is therefore computed after the
            // override settings are applied.
            var paths_and_settings_loader = new OverrideIniReader(PathUtil.Combine(application_folder, override_settings_file_name), _appContext, common_folder_provider, _logger);

            // 2. Load config from override ini/file and calculate common data folder. CommonDataFolder is stored in app context
            paths_and_settings_loader.LoadAndApply();

            _appContext.CommonDataFolder = common_folder_provider.Execute();
            _logger.LogInformation($"Setting the CommonData folder to '{_appContext.CommonDataFolder}");

            // This has to come after CommonDataFolder is set, because the file logger created here
            // is given that folder. The minimum severity comes from the startup settings that the
            // override ini has just applied.
            OILogController.Instance.SetMinSeverityOnAll( _appContext.Startup.MinSeverityLevel);
            OILogController.RegisterLogger(StartupCommon.CreateFileLogger(_appContext.Startup, _appContext.CommonDataFolder, _logger));

            // Applies the application info to the log folder, which is the Logs subfolder of the
            // common data folder.
            _applyLogApplicationInfo.Execute(ApplicationInstance.ApplicationInfo, PathUtil.Combine(_appContext.CommonDataFolder, @"Logs"));

            // Validation runs only after logging is fully configured. A false result ends startup
            // without any further message from this method.
            if (!_startupContextValidator.Validate(_appContext.Startup))
            {
                return false;
            }

            if (is_developer_mode)
            {
                _logger.LogInformation("Developer Mode - Running from: " + _exePath);
            }
            else
            {
                _logger.LogInformation("Running from: " + _exePath);
            }

            StartupCommon.ExpandTempPathVariables(_appContext.Startup, _logger);

            StartupCommon.AddLibraryFoldersToPath(_logger);

            StartupCompositionRoot.RegisterCommonServices(_logger, _appContext.Startup);

            return true;
        }
        catch (Exception ex)
        {
            // Any exception from any step lands here. It is logged through the structured template
            // and converted into a false result.
            _logger.LogError("{ex}", ex);
            return false;
        }
    }
}
