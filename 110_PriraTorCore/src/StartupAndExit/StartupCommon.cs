/*
 * Runs the startup steps shared by PriraTor processes. It checks an unlock code against the
 * assembly revision and copies shared command-line switches into the AppContext and its
 * StartupContext. It also builds the file logger, adjusts PATH and the temp variables, and
 * creates, validates and locks the common data folder. The methods are static and keep no state of
 * their own; they communicate through AppContext, StartupContext and the process-wide
 * ApplicationInstance, whose temp folder, log file path and environment variables several of them
 * change. CreateFileLogger and ExpandTempPathVariables read StartupContext fields that
 * ProcessSharedCommandLineArguments fills, so their results depend on it having run first.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Environment.Windows;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Text;
using PriraTor.Core.Logging;
using PriraTor.IO;
using PriraTor.Primitives.Formatting;
using Microsoft.Extensions.Logging;
using static PriraTor.Core.Common.ApplicationInstance;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.StartupAndExit;

public class StartupCommon
{
    /// <summary>
    /// Returns true when code equals a string derived from the text "PriraTor" and the revision
    /// number of the assembly version. On a mismatch it shows a fatal error notification and exits
    /// the process with code -1. The notification carries the product name, version, build date,
    /// library version, command line, user, machine and OS. Any exception, including one from the
    /// version query or the encoding lookup, is logged and gives false.
    /// </summary>
    public static bool InitialiseSettingsFile(
        string code,
        string exe_path,
        int instance,
        IEventNotifier event_notifier,
        ILogger logger)
    {
        // ReSharper disable once InconsistentNaming
        bool UValue(string app, int build, Func<string, bool> uvc)
        {
            // UValue builds N bytes from app and build, decodes them as a Windows-1252 string and
            // returns whatever the uvc predicate decides about that string, so the derived value
            // exists only inside the predicate call.
            var N = 16;
            var S = new List<byte>();
            var L = app.Length;
            for (var i = 0; i < N; i++)
            {
                // For the eight-character "PriraTor", i = 0 reads app[0] and app[15 % 8] = app[7],
                // so each byte mixes one character from the front with one from the back.
                var ii = i % L;
                var jj = (N - 1 - i) % L;
                // Each byte is the sum of build and both characters minus (N - i), taken modulo
                // 255; the subtracted amount falls from 16 at i = 0 to 1 at i = 15. A result of 0
                // is replaced by 1, so the string never contains a NUL character.
                var k = (byte)((build + app[ii] - (N - i) + app[jj]) % 255);
                if (k == 0)
                    k = 1;
                S.Add(k);
            }

            return uvc(Encoding.GetEncoding(1252).GetString(S.ToArray()));
        }

        try
        {
            var version = new AssemblyVersionQuery().Version;
            // Revision is the fourth part of the assembly version, so a given code only matches
            // builds that share that revision number.
            if (!UValue("PriraTor", version.Revision, uv => string.Equals(uv, code)))
            {
                // Formats the build date as the day with its ordinal suffix, followed by the full
                // month name and the year, for the error details.
                var building_date =
                    $"{ApplicationInstance.ApplicationInfo.BuildDate.Day}{Int32Formatting.WithOrdinalSuffix(ApplicationInstance.ApplicationInfo.BuildDate.Day)} {ApplicationInstance.ApplicationInfo.BuildDate:MMMM yyyy}";
                const string banner = "Fatal Error";
                var notification_message = $"Failed to unlock PriraTor core.{System.Environment.NewLine}" +
                                           $"{System.Environment.NewLine}" +
                                           $"Details:{System.Environment.NewLine}" +
                                           $"Product {ApplicationInstance.ApplicationInfo.ApplicationInstanceName} {ApplicationInstance.ApplicationInfo.FullVersion} {building_date}{System.Environment.NewLine}" +
                                           $"Lib: {version}{System.Environment.NewLine}" +
                                           $"Command Line '{System.Environment.CommandLine}'{System.Environment.NewLine}" +
                                           $"User '{System.Environment.UserName}@{System.Environment.MachineName}'{System.Environment.NewLine}" +
                                           $"OS '{WindowsSystemInfo.Instance.OSVersionName}'";
                event_notifier.NotifyWarning(new NotificationEvent(notification_message, banner));
                // Environment.Exit ends the process once the warning has been shown, so in this
                // branch no caller goes on to act on the returned false.
                System.Environment.Exit(-1);
                return false;
            }

            return true;
        }
        catch (Exception ex)
        {
            // Exceptions are logged rather than rethrown, so a failure surfaces to the caller only
            // as a false result.
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Copies each provided shared switch into AppContext or its StartupContext; fields for
    /// switches that were not given keep their current values. Switches are applied in a fixed
    /// order and several write the same fields, so the later check wins. Any exception is logged
    /// and returns false, and settings applied before it stay in place.
    /// </summary>
    public static bool ProcessSharedCommandLineArguments(SharedArguments shared_arguments,
        AppContext app_context, ILogger logger)
    {
        try
        {
            var startup = app_context.Startup;
            if (shared_arguments.LegacyTwain.Provided)
                app_context.LegacyTwain = true;
            if (shared_arguments.UseLegacyTmpFix.Provided)
                startup.UseLegacyTmpFix = true;
            if (shared_arguments.UseLegacyOcrEngine.Provided)
                startup.UseLegacyOcrEngine = true;
            // Valued switches read Values[0], which assumes the parser gave at least one value
            // whenever Provided is set. This path is stored exactly as typed, without environment
            // variable expansion.
            if (shared_arguments.SettingsTemplateFolder.Provided)
                startup.SettingsTemplateFolder = shared_arguments.SettingsTemplateFolder.Values[0];
            if (shared_arguments.CommonData.Provided)
            {
                // A CommonDataFolder that is already set is kept, so the switch only fills an
                // empty one. The value is expanded, turning for example %PROGRAMDATA%\PriraTor
                // into a full path.
                if (string.IsNullOrEmpty(startup.CommonDataFolder))
                {
                    logger.LogInformation("CommonData folder command line property '" +
                                          shared_arguments.CommonData.Values[0]);
                    startup.CommonDataFolder =
                        System.Environment.ExpandEnvironmentVariables(shared_arguments.CommonData.Values[0]);
                }
                else
                {
                    logger.LogWarning("CommonData folder already set to '" + startup.CommonDataFolder +
                                      "' not overriding with command line property '" +
                                      shared_arguments.CommonData.Values[0]);
                }
            }

            if (shared_arguments.TempFolder.Provided)
            {
                // Environment variables in the temp folder value are expanded before the directory
                // is created.
                var temp_folder = System.Environment.ExpandEnvironmentVariables(shared_arguments.TempFolder.Values[0]);
                // TMP and TEMP (TMPDIR off Windows) are repointed only when the folder exists or could
                // be created, so a bad path leaves the old temp location in use.
                if (DirectoryUtil.Create(temp_folder, logger) == FileSystemResult.Success)
                {
                    logger.LogInformation("Overriding temp path variables with: '" +
                                          temp_folder + "'");
                    System.Environment.SetEnvironmentVariable("TMP", temp_folder);
                    System.Environment.SetEnvironmentVariable("TEMP", temp_folder);
                    System.Environment.SetEnvironmentVariable("TMPDIR", temp_folder);
                    // ApplicationInstance is refreshed after the variables change so that its temp
                    // folder follows the new location.
                    ApplicationInstance.RefreshTempFolderLocation();
                }
                else
                {
                    logger.LogWarning("Unable to override temp path variables with: '" +
                                      temp_folder + "' as directory creation failed");
                }
            }

            if (shared_arguments.CloseOnCompletion.Provided)
                startup.CloseOnCompletion = true;
            if (shared_arguments.EnableConfigOverview.Provided)
                startup.EnableConfigOverview = true;
            if (shared_arguments.LoadAllConnectors.Provided)
                startup.LoadAllConnectors = true;
            if (shared_arguments.ConfigProfileUrl.Provided)
                startup.ConfigProfileServerUrl = shared_arguments.ConfigProfileUrl.Values[0];
            if (shared_arguments.ConfigProfileApiKey.Provided)
                startup.ConfigProfileServerApiKey = shared_arguments.ConfigProfileApiKey.Values[0];
            if (shared_arguments.ConfigProfileTenantId.Provided)
                startup.ConfigProfileServerTenantId = shared_arguments.ConfigProfileTenantId.Values[0];
            if (shared_arguments.ConfigProfilePath.Provided)
                startup.ConfigProfilePath = shared_arguments.ConfigProfilePath.Values[0];
            if (shared_arguments.ConfigProfiles.Provided)
                startup.ConfigProfiles = shared_arguments.ConfigProfiles.Values[0].Split(',').ToList();
            if (shared_arguments.Debug.Provided)
                startup.DebugToScreen = true;
            if (shared_arguments.DebugFile.Provided)
            {
                startup.DebugToScreen = true;
                startup.DebugToFile = true;
            }

            // DebugFileOnly is checked after DebugFile, so when both are given, screen output ends
            // up off. DebugScan, DebugTwain and DebugIsis further down switch it back on.
            if (shared_arguments.DebugFileOnly.Provided)
            {
                startup.DebugToScreen = false;
                startup.DebugToFile = true;
            }

            if (shared_arguments.DebugDetail.Provided)
            {
                startup.MinSeverityLevelSet = true;
                startup.MinSeverityLevel = LogLevel.Debug;
            }

            // LogTrace is checked after DebugDetail, so when both are given the minimum level ends
            // up as Trace.
            if (shared_arguments.LogTrace.Provided)
            {
                startup.MinSeverityLevelSet = true;
                startup.MinSeverityLevel = LogLevel.Trace;
            }

            if (shared_arguments.DebugMemory.Provided)
            {
                startup.DebugMemoryUsage = true;
            }

            if (shared_arguments.DebugGdiObjects.Provided)
            {
                startup.DebugGdiObjectUsage = true;
            }

            // NoRotateLogs keeps a single log with no daily rotation and no size limit.
            // RotateDaily, LogsToKeep and MaxLogSize are applied afterwards and can override parts
            // of this.
            if (shared_arguments.NoRotateLogs.Provided)
            {
                startup.LogsToKeep = 1;
                startup.RotateDaily = false;
                startup.MaxLogSize = 0;
            }

            if (shared_arguments.RotateDaily.Provided)
            {
                startup.RotateDaily = true;
            }

            // NoRotateDaily is checked after RotateDaily, so it wins when both are given.
            if (shared_arguments.NoRotateDaily.Provided)
            {
                startup.RotateDaily = false;
            }

            // Reports the final daily rotation state, including a value that was already true
            // before these switches were read.
            if (startup.RotateDaily)
            {
                logger.LogInformation("Rotating logs daily");
            }

            if (shared_arguments.LogsToKeep.Provided)
            {
                // Values that are negative or not numeric are rejected with a warning. A value of
                // 0 is accepted but stored as 1, while the log line still shows the parsed 0.
                if (int.TryParse(shared_arguments.LogsToKeep.Values[0], out var log_count) && log_count >= 0)
                {
                    startup.LogsToKeep = Math.Max(1, log_count);
                    logger.LogInformation($"Logs to keep: {log_count}");
                }
                else
                {
                    logger.LogWarning("Invalid logs to keep value of '" + shared_arguments.LogsToKeep.Values[0] + "'");
                }
            }

            if (shared_arguments.MaxLogSize.Provided)
            {
                if (int.TryParse(shared_arguments.MaxLogSize.Values[0], out var max_log_size) && max_log_size >= 0)
                {
                    // A size of 0 is stored and reported as no limit, matching the 0 that
                    // NoRotateLogs sets.
                    startup.MaxLogSize = max_log_size;
                    if (max_log_size > 0)
                        logger.LogInformation($"Max log size: {max_log_size}");
                    else
                        logger.LogInformation("No log size limit");
                }
                else
                {
                    logger.LogWarning("Invalid max log size value of '" + shared_arguments.MaxLogSize.Values[0] + "'");
                }
            }

            if (shared_arguments.LogFilePath.Provided)
                startup.LogFilePath = shared_arguments.LogFilePath.Values.First();
            if (shared_arguments.DebugScan.Provided)
            {
                startup.DebugToScreen = true;
                startup.DebugScanner = true;
            }

            if (shared_arguments.DebugTwain.Provided)
            {
                startup.DebugToScreen = true;
                startup.DebugTwain = true;
            }

            if (shared_arguments.DebugIsis.Provided)
            {
                startup.DebugToScreen = true;
                startup.DebugIsis = true;
            }

            if (shared_arguments.TestMode.Provided)
            {
                startup.TestMode = true;
                // Test mode also switches the auto-start action to running tests, using the switch
                // value as the test config file path.
                startup.AutoStart.Action = AutoStartActions.RunTests;
                startup.TestModePath = shared_arguments.TestMode.Values[0];
                logger.LogInformation("Operating in test mode with config file '" + startup.TestModePath + "'");
            }

            if (shared_arguments.HideSplashScreen.Provided)
                app_context.Startup.HideSplashScreen = true;

            return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }
    }


    /// <summary>
    /// Creates the file logger from the StartupContext rotation settings and chooses its file path.
    /// The path is the explicit LogFilePath when its directory can be prepared; otherwise a
    /// mode-specific file name is placed in the Logs folder under common data, or in the system
    /// temp folder. The chosen path is also published through ApplicationInstance.LogFilePath.
    /// </summary>
    public static IEventLogger CreateFileLogger(StartupContext startup_context,
        string? common_data_folder, ILogger logger)
    {
        if (startup_context.Mode is ExecutionMode.Tools or ExecutionMode.Maintenance
            || !string.IsNullOrEmpty(startup_context.LogFilePath))
        {
            // Tools use specific log files so rotating the main PriraTor logs is not a good idea by default.
            // Maintenance mode requires the full debug log file so is not rotated
            // We don't want to get confused if using a specified file name on the command line
            startup_context.LogsToKeep = 1;
            startup_context.RotateDaily = false;
            startup_context.MaxLogSize = 0;
        }

        // Clamps the settings so at least one log is kept and the size setting is never negative,
        // whatever the context holds.
        var logger_file = new FileLogger("File", OILogController.Instance)
        {
            LogsToKeep = Math.Max(1, startup_context.LogsToKeep),
            RotateDaily = startup_context.RotateDaily,
            RotateOnMbSize = Math.Max(0, startup_context.MaxLogSize)
        };
        string? log_file_path = null;
        if (!string.IsNullOrEmpty(startup_context.LogFilePath))
        {
            var log_directory = Path.GetDirectoryName(startup_context.LogFilePath);
            try
            {
                // The explicit path is abandoned only when creating its directory throws
                // UnauthorizedAccessException; a failure that Create reports without throwing
                // still leaves the path in use.
                DirectoryUtil.Create(log_directory, logger);
                log_file_path = startup_context.LogFilePath;
            }
            catch (UnauthorizedAccessException)
            {
                // ignored
            }
        }

        if (log_file_path == null)
        {
            var path = PathUtil.Combine(common_data_folder, "Logs");
            try
            {
                DirectoryUtil.Create(path, logger);
            }
            catch (UnauthorizedAccessException)
            {
                // use a log file in tmp as backup
                path = Path.GetTempPath();
            }

            string filename;
            // For an ApplicationName of X, Tools mode writes X.log, Maintenance mode writes
            // X_Maintenance.log and every other mode writes X_Debug.log.
            if (startup_context.Mode == ExecutionMode.Tools)
            {
                filename = ApplicationInstance.ApplicationInfo.ApplicationName + ".log";
            }
            else if (startup_context.Mode == ExecutionMode.Maintenance)
            {
                filename = ApplicationInstance.ApplicationInfo.ApplicationName + "_Maintenance.log";
            }
            else
            {
                filename = ApplicationInstance.ApplicationInfo.ApplicationName + "_Debug.log";
            }

            log_file_path = PathUtil.Combine(path, filename);
        }

        logger_file.FilePath = log_file_path;
        // Records the chosen path process-wide so that other code can find the active log file.
        ApplicationInstance.LogFilePath = log_file_path;

        return logger_file;
    }

    /// <summary>
    /// Instance numbers of 1 or below share the plain override.ini. Higher numbers have the number
    /// appended to the name by PathUtil, so each extra instance gets its own override file.
    /// </summary>
    public static string GetOverrideSettingsFileName(int instance_number)
    {
        if (instance_number > 1)
            return PathUtil.AppendTextToFilename("override.ini", instance_number.ToString());
        return "override.ini";
    }

    /// <summary>
    /// Copies the current config file into the Backups folder under common data, using a name built
    /// from the patch version. If the folder cannot be created, a warning is logged and nothing is
    /// copied. Exceptions are logged and not rethrown.
    /// </summary>
    public static void BackupSettingsPostPatch(AppContext app_context, ILogger logger)
    {
        try
        {
            var backups_folder = PathUtil.Combine(app_context.CommonDataFolder, "Backups");
            if (DirectoryUtil.Create(backups_folder, logger) != FileSystemResult.Success)
            {
                logger.LogWarning("Backup settings post patch failed - unable to create directory '" +
                                  backups_folder + "'");
                return;
            }

            // With no config file the source name is empty, File.Copy throws, and the catch below
            // logs the error.
            var settings_filename = app_context.ConfigFile?.FilePath ?? string.Empty;
            var destination_filename =
                PathUtil.Combine(backups_folder,
                    "PriraTor_Pre" + ApplicationInstance.ApplicationInfo.PatchVersion + "_Backup.cfg");

            // An existing backup for this patch version is never overwritten, so the first copy
            // taken for a patch is the one kept.
            if (!File.Exists(destination_filename))
            {
                logger.LogInformation($"Backing up settings file '{settings_filename}' to '{destination_filename}' (post patch)");
                File.Copy(settings_filename, destination_filename, true);
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Logs the temp and profile variables as they currently are; an unset variable appears as an
    /// empty value.
    /// </summary>
    private static void LogTempPathVariables(ILogger logger)
    {
        try
        {
            var temp_path = System.Environment.GetEnvironmentVariable("TMP");
            var tmp_path = System.Environment.GetEnvironmentVariable("TEMP");
            var user_profile = System.Environment.GetEnvironmentVariable("USERPROFILE");
            logger.LogInformation("Environment Variable: TMP=" + temp_path);
            logger.LogInformation("Environment Variable: TEMP=" + tmp_path);
            logger.LogInformation("Environment Variable: USERPROFILE=" + user_profile);
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Always logs the temp variables first. Only when UseLegacyTmpFix is set does it rewrite a TMP
    /// path that goes through the old Local Settings folder under a user profile into that user's
    /// AppData\Local folder. Exceptions are logged and not rethrown.
    /// </summary>
    public static void ExpandTempPathVariables(StartupContext startup, ILogger logger)
    {
        try
        {
            LogTempPathVariables(logger);
            if (startup.UseLegacyTmpFix)
            {
                var temp_path = System.Environment.GetEnvironmentVariable("TMP");
                // For example, C:\Users\name\LOCALS~1\Temp becomes
                // C:\Users\name\AppData\Local\Temp; the match ignores case, and the captured user
                // folder is kept by $1.
                if (Regex.IsMatch(temp_path,
                        @"\\Users\\[^\\]+\\(LOCALS~1|Local Settings)", RegexOptions.IgnoreCase))
                {
                    logger.LogInformation("Expanding junctions in TMP variable: " + temp_path);
                    temp_path = Regex.Replace(temp_path, @"(\\Users\\[^\\]+)\\(LOCALS~1|Local Settings)",
                        @"$1\AppData\Local",
                        RegexOptions.IgnoreCase);
                    logger.LogInformation("Setting TMP variable=" + temp_path);
                    System.Environment.SetEnvironmentVariable("TMP", temp_path);
                    ApplicationInstance.RefreshTempFolderLocation();
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// The native runtimes folder for the current bitness is added first and the application folder
    /// second. Each addition goes in front, so if neither was present the result is application
    /// folder, then runtime folder, then the original PATH.
    /// </summary>
    public static void AddLibraryFoldersToPath(ILogger logger)
    {
        var platform = System.Environment.Is64BitProcess ? "x64" : "x86";
        var runtime_folder_path = PathUtil.Combine(ApplicationInstance.ApplicationFolders.ApplicationPath, "runtimes",
            "win-" + platform, "native");

        if (Directory.Exists(runtime_folder_path))
        {
            logger.LogInformation("Using runtime folder '" + runtime_folder_path + "'");

            AddApplicationFolderToPath(runtime_folder_path, false, logger);
        }

        AddApplicationFolderToPath(ApplicationInstance.ApplicationFolders.ApplicationPath, true, logger);
    }

    private static void AddApplicationFolderToPath(string application_folder_path, bool log_path_value, ILogger logger)
    {
        var process_path = System.Environment.GetEnvironmentVariable("PATH")?.Trim() ?? string.Empty;

        string path_log_message;

        // A folder counts as present when it is followed by a semicolon or ends the PATH, compared
        // without regard to case, so it is not added twice.
        if (process_path.Contains(application_folder_path + ";", StringComparison.CurrentCultureIgnoreCase) ||
            process_path.EndsWith(application_folder_path, StringComparison.CurrentCultureIgnoreCase))
        {
            path_log_message = "Process path (existing): ";
        }
        else
        {
            // A semicolon separator is inserted only when PATH is non-blank. For example,
            // C:\Windows becomes C:\App;C:\Windows, and an empty PATH becomes just C:\App.
            if (!process_path.StartsWith(";") && !string.IsNullOrWhiteSpace(process_path))
                process_path = ";" + process_path;
            process_path = application_folder_path + process_path;
            System.Environment.SetEnvironmentVariable("PATH", process_path);

            path_log_message = "Process path (updated): ";
        }

        if (log_path_value)
            logger.LogInformation(path_log_message + process_path);
    }

    /// <summary>
    /// Succeeds only if the common data folder exists after an optional create. When it is missing,
    /// a warning notification is shown and false is returned.
    /// </summary>
    public static bool ValidateCommonDataFolder(string common_data_folder, bool read_only,
        IEventNotifier event_notifier, ILogger logger)
    {
        if (!read_only) // creation will fail if read only
            DirectoryUtil.Create(common_data_folder, logger);

        if (Directory.Exists(common_data_folder))
        {
            logger.LogInformation("Common Data Folder = '" + common_data_folder + "'");

            return true;
        }

        event_notifier.NotifyWarning(new NotificationEvent(
            "Error: Could not find the PriraTor CommonDataFolder location '" + common_data_folder + "'",
            ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
        logger.LogWarning("Common Data Folder = '" + common_data_folder + "'");

        return false;
    }

    /// <summary>
    /// Makes one lock attempt, then retries every 500 ms while the lock fails. Because the loop is
    /// do-while, at least one retry happens even when maximum_retries is 0. With a value of 5, a
    /// failing lock is tried 6 times over about 2.5 seconds of sleeping.
    /// </summary>
    public static bool AttemptToLockCommonDataWithRetries(AppContext app_context, int maximum_retries, ILogger logger)
    {
        var success = AttemptToLockCommonData(
            app_context.Startup.CommonDataLock, app_context.CommonDataFolder, logger);

        if (!success)
        {
            logger.LogWarning(
                $"The common data folder '{app_context.CommonDataFolder}' is currently locked by another process {app_context.Startup.CommonDataLock.FileContents}. Delaying and retrying locking the folder.");

            // We can have multiple windows starting at once and when on Terminal services get an apparent lock when starting a new process at the same time as the old is exiting
            // It's not ideal but the easiest fix so far has been to wait and retry the lock until it succeeds.      
            var retries = 0;
            do
            {
                retries++;
                Thread.Sleep(500);
                success = AttemptToLockCommonData(
                    app_context.Startup.CommonDataLock, app_context.CommonDataFolder, logger);
            } while (!success && retries < maximum_retries);
        }

        return success;
    }

    /// <summary>
    /// The lock file is PriraTor.lck in the common data folder, labelled with the instance name and
    /// the user name; the LockFile object holds the outcome. Exceptions are logged and give false.
    /// </summary>
    public static bool AttemptToLockCommonData(LockFile lock_file, string common_data_folder, ILogger logger)
    {
        try
        {
            var lock_file_name = PathUtil.Combine(common_data_folder, "PriraTor.lck");
            if (lock_file.Lock(lock_file_name,
                    "'" + ApplicationInstance.ApplicationInfo.ApplicationInstanceName +
                    "' as user '" + System.Environment.UserName + "'", logger))
                return true;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }

        return false;
    }

    /// <summary>
    /// Deletes the instance temp folder, retries if it survives, then recreates it empty and marks
    /// the startup context as owning its temp folders.
    /// </summary>
    public static void ClearInstanceTempFolder(StartupContext startup, ILogger logger)
    {
        var temp_path = ApplicationInstance.TempFolder;

        logger.LogInformation("Clearing temp directory '" + temp_path + "'");
        DirectoryDeleter.DebugInstance.Delete(temp_path);

        var count = 0;
        // Each retry waits 2 seconds. Retries 1 and 2 use the debug deleter; retry 3 uses the
        // other deleter and then calls Directory.Delete, which throws if the folder is not empty.
        // That exception is not caught in this method.
        while (Directory.Exists(temp_path) && count < 3)
        {
            count++;
            logger.LogWarning($"Failed to delete temp folder {temp_path}. Retrying...({count})");
            Task.Delay(2000).Wait();
            if (count < 3)
                DirectoryDeleter.DebugInstance.Delete(temp_path);
            else
                DirectoryDeleter.Instance.Delete(temp_path);

            if (count >= 3 && Directory.Exists(temp_path))
                Directory.Delete(temp_path);
        }

        // CreateDirectory runs even when deletion failed, so the folder always exists afterwards.
        Directory.CreateDirectory(temp_path);

        startup.InstanceOwnsTempFolders = true;
    }

    /// <summary>
    /// Creates any missing working folders under common data, plus the template and lookup folders
    /// from AppFolderPaths. It returns true only if every attempted folder now exists; otherwise it
    /// shows one notification listing the failures. Exceptions are logged and give false.
    /// </summary>
    public static bool CreateApplicationFolders(AppContext app_context, IEventNotifier event_notifier,
        ILogger logger)
    {
        try
        {
            logger.LogInformation("CreateApplicationFolders in '" + app_context.CommonDataFolder + "'");

            // Create the folders required on the local machine (settings files are loaded from common data)
            // settings files folder
            // input/output/log files folders
            var folder_paths = new List<string>
            {
                "Deleted",
                "Output",
                "Input",
                "Samples",
                "Backups",
                "Recovery",
                "Reports",
                "Pictures",
                "Routing\\Input",
                "Routing\\Outbound",
                "Routing\\Output",
                "Routing\\Audit",
                "Routing\\Errors",
                "Dictionaries"
            };
            var folders = folder_paths
                .Select(f => PathUtil.Combine(app_context.CommonDataFolder, f)).ToList();
            folders.Add(AppFolderPaths.KfiTemplates(app_context));
            folders.Add(AppFolderPaths.Lookups(app_context));

            var created_folders = new List<string>();
            var failed_folders = new List<string>();
            // Empty paths are skipped, and only folders missing at the start are attempted and
            // then recorded as created or failed.
            foreach (var folder in folders.Where(f => !string.IsNullOrEmpty(f)))
                if (!Directory.Exists(folder))
                {
                    DirectoryUtil.Create(folder, logger);
                    if (Directory.Exists(folder))
                        created_folders.Add(folder);
                    else
                        failed_folders.Add(folder);
                }


            var dictionary_data_folder = AppFolderPaths.Dictionaries(app_context);

            // Sample and dictionary files are seeded only into folders created during this call,
            // so folders a user already has are never refilled.
            if (created_folders.Count > 0)
            {
                var samples_folder = PathUtil.Combine(app_context.CommonDataFolder, "Samples");
                if (created_folders.Any(f => string.Equals(f, samples_folder, StringComparison.CurrentCultureIgnoreCase))
                    && Directory.Exists(ApplicationInstance.ApplicationFolders.SamplesFolder))
                    FileSystemUtil.CopyFolderFiles(ApplicationInstance.ApplicationFolders.SamplesFolder,
                        samples_folder, logger);

                if (created_folders.Any(f =>
                        string.Equals(f, dictionary_data_folder, StringComparison.CurrentCultureIgnoreCase))
                    && Directory.Exists(ApplicationInstance.ApplicationFolders.DictionaryFolder))
                    FileSystemUtil.CopyFolderFiles(ApplicationInstance.ApplicationFolders.DictionaryFolder,
                        dictionary_data_folder, logger);
            }

            // The conversion runs whenever custom.wdc exists and Custom.ezdic does not, whether or
            // not folders were created. Once Custom.ezdic exists, it is not redone.
            if (File.Exists(PathUtil.Combine(ApplicationInstance.ApplicationFolders.WdcDictionaryFolder, "custom.wdc"))
                && !File.Exists(PathUtil.Combine(dictionary_data_folder, "Custom.ezdic")))
                // convert wdc to ezdic
                SpellChecker.WdcToOidic(
                    PathUtil.Combine(ApplicationInstance.ApplicationFolders.WdcDictionaryFolder, "custom.wdc"),
                    PathUtil.Combine(dictionary_data_folder, "Custom.ezdic"), logger);


            if (failed_folders.Count == 0)
                return true;

            event_notifier.NotifyWarning(new NotificationEvent(
                "Failed to create or modify the following folders:\n\t" + string.Join("\n\t", failed_folders) +
                "\n" +
                " Please check that you have the correct user permissions",
                ApplicationInstance.ApplicationInfo.ApplicationInstanceName));
            return false;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Shows the lock holder's details taken from the LockFile contents, after a lock attempt has
    /// failed.
    /// </summary>
    public static void ShowFailedLockWarning(LockFile lock_file, string common_data_folder,
        IEventNotifier event_notifier)
    {
        event_notifier.NotifyWarning(new NotificationEvent(
            $"The common data folder '{common_data_folder}' is currently locked by another process {lock_file.FileContents}.",
            "Unable to lock common data folder"));
    }


    /// <summary>
    /// Extracts license information from the ApplicationLicense.
    /// </summary>
    public static List<string> GetLicenseMessage(ApplicationLicense license, ILogger logger)
    {
        try
        {
            var license_message = new List<string>();
            // A licence without valid syntax and name yields an empty list. The other entries are
            // fragments, some with leading spaces, for example the instance name, the level,
            // "Trial License" and " on MACHINE".
            if (license.IsValidSyntax && license.IsValidName)
            {
                license_message.Add(ApplicationInstance.ApplicationInfo.ApplicationInstanceName);
                license_message.Add(license.LicenseLevelShortName);
                license_message.Add(license.LicenseTypeName + " License");
                if (license.IsConcurrent)
                    license_message.Add(" on the server " + license.LicensedName);
                else
                    license_message.Add(" on " + System.Environment.MachineName);
                if (license.Expires)
                {
                    // For an expiring licence the fragments start with "Your " and end with an
                    // expiry phrase, for example "expires in 5 days", "expires tomorrow", "expires
                    // today" or "has expired".
                    license_message.Insert(0, "Your ");
                    if (license.DaysRemaining > 1)
                        license_message.Add(" expires in " + license.DaysRemaining + " days");
                    else if (license.DaysRemaining == 1)
                        license_message.Add(" expires tomorrow");
                    else if (license.DaysRemaining == 0)
                        license_message.Add(" expires today");
                    else if (license.DaysRemaining < 0) license_message.Add(" has expired");
                }

                // Adds a full stop to whichever fragment is last, the machine or server part or
                // the expiry phrase.
                license_message[^1] = license_message.Last() + ".";
            }

            return license_message;
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            // On failure the caller still gets a one-item list carrying the exception message
            // instead of an exception.
            return ["Error getting license message - " + ex.Message];
        }
    }
}
