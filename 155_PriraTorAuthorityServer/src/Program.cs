/*
 * Startup helpers that locate and load the server configuration, set up logging and create data
 * folders. InitialiseContextAndLoadSettings must run first. It reads an optional override.ini next
 * to the application to find the server data folder, falls back to a platform default, and copies
 * the Authority.cfg template there if none exists. It then deserialises that file into
 * ServerSettings on the context. The other methods take that context or its settings and build
 * AppFolders from them to derive each folder and file path.
 */
using System;
using System.IO;
using PriraTor.AuthorityServer.CommandLine;
using PriraTor.AuthorityServer.Settings.Models.Extensions;
using PriraTor.Environment.CommandLine;
using NLog;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using NLog.Config;
using NLog.Extensions.Logging;
using NLog.Targets;
using NLog.Layouts;
using LogLevel = NLog.LogLevel;
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.AuthorityServer.Settings.IniSerialisers;
using Microsoft.Extensions.Logging;
using System.Runtime.InteropServices;
using PriraTor.Settings;
using NLog.Targets.Wrappers;

namespace PriraTor.AuthorityServer
{
    static class StartupUtil
    {
        private const string SERVER_SECTION = "Server";
        private const string CONFIG_FILE_NAME = "Authority.cfg";
        private const string OVERRIDE_CONFIG_FILE_NAME = "override.ini";

        private static readonly ILogger _logger = LogManager.CreateLogger(typeof(StartupUtil));

        public static AuthorityServerContext InitialiseContextAndLoadSettings(ILoggerFactory logger_factory)
        {
            AuthorityServerContext context = new AuthorityServerContext();

            // The override file is looked up in the application folder, not the data folder,
            // because it is what decides where the data folder is.
            context.OverrideConfigFilePath = Path.Combine(context.ApplicationPath, OVERRIDE_CONFIG_FILE_NAME);

            LoadOverrideConfig(context: context, logger_factory: logger_factory);

            // An empty or missing override value falls back to the platform default, which throws
            // PlatformNotSupportedException on anything other than Windows or Linux.
            if (string.IsNullOrEmpty(context.ServerDataPath))
            {
                context.ServerDataPath = GetDefaultServerDataPath();
            }

            //ensure settings file Authority.cfg exists in the server data folder.
            context.ConfigFilePath = Path.Combine(context.ServerDataPath, CONFIG_FILE_NAME);
            CopyConfigFromTemplate(context);

            //load settings from serialisation settings file
            context.ConfigFile = new IniConfig(logger_factory);
            context.ConfigFile.Load(context.ConfigFilePath);
            // A fresh ServerSettings is assigned to context.Settings in the same statement and
            // then filled from the loaded file.
            IniSerialiser.Deserialise(context.Settings = new ServerSettings(), context.ConfigFile);

            return context;
        }

        private static void LoadOverrideConfig(AuthorityServerContext context, ILoggerFactory logger_factory)
        {
            // A missing file, a failed load or a missing ServerDataPath key in the Server section
            // all leave context.ServerDataPath unchanged.
            if (File.Exists(context.OverrideConfigFilePath))
            {
                _logger.LogInformation("Loading override config file from: '{0}'", context.OverrideConfigFilePath);
                IniConfig override_config = new IniConfig(logger_factory);
                if (override_config.Load(context.OverrideConfigFilePath))
                {
                    if (override_config.TryGetStringSetting(SERVER_SECTION, nameof(ServerSettings.ServerDataPath), out string path))
                    {
                        context.ServerDataPath = path;
                    }
                }
            }
        }

        static private string GetDefaultServerDataPath()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // Expands to the machine-wide ProgramData folder, under which two fixed subfolder
                // names are combined.
                string programData = System.Environment.ExpandEnvironmentVariables("%PROGRAMDATA%");

                string default_path = Path.Combine(programData, "Example Vendor", "PriraTor Authority");

                return default_path;
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                // Path.Combine with no leading separator yields the relative path
                // "var/lib/prirator-authority", resolved against the working directory.
                return Path.Combine("var", "lib", "prirator-authority");
            }
            else
            {
                throw new PlatformNotSupportedException();
            }
        }

        static public void ConfigureLogging(LoggingSettings logging_settings, AppFolders app_folders)
        {
            // The configuration starts empty, so only targets added below receive output; a level
            // string of Off skips its target entirely.
            var config = new LoggingConfiguration();
            try
            {
                // LogLevel.FromString turns level names such as "Info" or "Off" into NLog levels.
                LogLevel console_level = LogLevel.FromString(logging_settings.ConsoleLogLevel);

                if (console_level != LogLevel.Off)
                {
                    var console_target = new ColoredConsoleTarget("colourconsole")
                    {
                        Layout = (Layout)logging_settings.FileLogLayout
                    };

                    config.AddTarget(console_target);
                    // The console rule covers the configured level up to Fatal for every logger
                    // name.
                    config.AddRule(console_level, LogLevel.Fatal, console_target, "*");
                }

                LogLevel file_level = LogLevel.FromString(logging_settings.FileLogLevel);

                if (file_level != LogLevel.Off)
                {
                    // Archive settings come straight from LoggingSettings, with rolling numbering;
                    // CreateDirs lets NLog create the log folder if it is missing.
                    var fileTarget = new FileTarget()
                    {
                        FileName = app_folders.LogFilePath,
                        Layout = (Layout)logging_settings.FileLogLayout,
                        ArchiveAboveSize = (long)logging_settings.ArchiveAboveSize,
                        ArchiveEvery = (FileArchivePeriod)logging_settings.ArchiveEvery,
                        ArchiveFileName = Path.Combine(app_folders.LogFolderPath, logging_settings.ArchivedLogFileName),
                        ArchiveNumbering = ArchiveNumberingMode.Rolling,
                        ArchiveOldFileOnStartup = logging_settings.ArchiveOldFileOnStartup,
                        MaxArchiveFiles = logging_settings.MaxArchiveFiles,
                        CreateDirs = true,
                    };

                    // Wrapping the file target makes writes asynchronous, so logging calls do not
                    // wait on disk I/O.
                    AsyncTargetWrapper file_target = new AsyncTargetWrapper(fileTarget);
                    config.AddTarget("logfile", file_target);

                    // This constructor sets file_level as the minimum, so that level and every
                    // higher one are written.
                    var fileRule = new LoggingRule("*", file_level, file_target);
                    config.LoggingRules.Add(fileRule);
                }
            }
            catch (Exception e)
            {
                // Errors are only logged. Whatever was added to config before the failure is still
                // applied below, so a bad file level still leaves the console target working.
                _logger.LogError(e, "Unable to configure logging");
            }

            NLog.LogManager.Configuration = config;
            // Loggers that already exist, such as the static one above, would otherwise keep the
            // previous configuration.
            NLog.LogManager.ReconfigExistingLoggers();
        }

        /// <summary>
        /// Creates each missing folder under the server data path. The pool data and config profile
        /// folders are created only when licensing or config profiles are enabled in settings,
        /// while the rest are always ensured.
        /// </summary>
        static public void CreateServerDirectories(AuthorityServerContext context)
        {
            AppFolders folders = new AppFolders(context: context, _settings: context.Settings);
            //create directories as needed
            if (!Directory.Exists(context.ServerDataPath))
            {
                _logger.LogInformation("Created missing server data folder '{0}'", context.ServerDataPath);
                Directory.CreateDirectory(context.ServerDataPath);
            }

            if (!Directory.Exists(folders.FileUploadPath))
            {
                _logger.LogInformation("Created missing file upload folder '{0}'", folders.FileUploadPath);
                Directory.CreateDirectory(folders.FileUploadPath);
            }

            if (!Directory.Exists(folders.PoolDataPath) && context.Settings.UseLicensing)
            {
                _logger.LogInformation("Created missing pool data folder '{0}'", folders.PoolDataPath);
                Directory.CreateDirectory(folders.PoolDataPath);
            }

            if (!Directory.Exists(folders.ConfigProfileRoot) && context.Settings.UseConfigProfiles)
            {
                _logger.LogInformation("Created missing config profile root '{0}'", folders.ConfigProfileRoot);
                Directory.CreateDirectory(folders.ConfigProfileRoot);
            }

            if (!Directory.Exists(folders.CertificateFolderPath))
            {
                _logger.LogInformation("Created missing file upload folder '{0}'", folders.CertificateFolderPath);
                Directory.CreateDirectory(folders.CertificateFolderPath);
            }

            if (!Directory.Exists(folders.BackupFolderPath))
            {
                _logger.LogInformation("Created missing file upload folder '{0}'", folders.BackupFolderPath);
                Directory.CreateDirectory(folders.BackupFolderPath);
            }

            _logger.LogInformation("Server data directories are all OK.");
        }

        static public void LogSettings(AuthorityServerContext context)
        {
            // AppFolders derives the pool, profile and log paths from the context and settings, so
            // the logged values are the resolved ones.
            AppFolders folders = new AppFolders(context: context, _settings: context.Settings);
            _logger.LogInformation("ConfigFilePath: {0}", context.ConfigFilePath);
            _logger.LogInformation("ServerDataPath: {0}", context.ServerDataPath);
            _logger.LogInformation("PoolDataPath: {0}", folders.PoolDataPath);
            _logger.LogInformation("PoolDataFile: {0}", folders.PoolDataFilePath);
            _logger.LogInformation("ConfigProfileRoot: {0}", folders.ConfigProfileRoot);
            _logger.LogInformation("LogFilePath: {0}", folders.LogFilePath);
            _logger.LogInformation("LicenseServerPort: {0}", context.Settings.LicenseServerPort);
            _logger.LogInformation("WebServerScheme: {0}", context.Settings.WebServerScheme());
            _logger.LogInformation("WebServerPort: {0}", context.Settings.WebServerPort);
            _logger.LogInformation("WebServerHostname: {0}", context.Settings.WebServerHostname);
            _logger.LogInformation("ListenIpv4: {0}", context.Settings.ListenIpv4);
            _logger.LogInformation("ListenIpv6: {0}", context.Settings.ListenIpv6);
        }

        /// <summary>
        /// Never overwrites an existing Authority.cfg. Failures are logged rather than thrown, so
        /// the Load call in InitialiseContextAndLoadSettings still runs afterwards.
        /// </summary>
        static public void CopyConfigFromTemplate(AuthorityServerContext context)
        {
            // Builds the same path InitialiseContextAndLoadSettings stores in ConfigFilePath, from
            // ServerDataPath and the fixed file name.
            string config_data_file_path = Path.Combine(context.ServerDataPath, CONFIG_FILE_NAME);
            if (!File.Exists(config_data_file_path))
            {
                _logger.LogWarning("Config file not found at '{0}', creating from config template", config_data_file_path);
                // The template is read from the Resources folder under the running application's
                // base directory.
                string resource_file = Path.Combine(AppContext.BaseDirectory , "Resources", CONFIG_FILE_NAME);
                if (File.Exists(resource_file))
                {
                    try
                    {
                        // Creating the data folder first lets the copy succeed on a first run,
                        // when the folder may not exist yet; CreateDirectory does nothing if it
                        // already exists.
                        Directory.CreateDirectory(context.ServerDataPath);
                        File.Copy(resource_file, config_data_file_path);
                    }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Error copying config template file");
                    }
                }
                else
                {
                    _logger.LogError("There is no settings template at '{0}'", resource_file);
                }
            }
        }
    }
}
