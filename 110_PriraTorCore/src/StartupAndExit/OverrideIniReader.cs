/*
 * Reads up to two override INI files and writes their settings into the shared AppContext startup
 * state. LoadAndApply loads the Program Files override from the given path and applies its Common
 * Data folder setting. It then loads override.ini from the Common Data folder and puts it first in
 * the list. ApplyOverrides resolves each setting through the TryGet helpers, which take the first
 * file in list order that holds the key, so Common Data values win over Program Files values key
 * by key. Errors during LoadAndApply are logged, and whatever was applied before the error stays
 * in place.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Environment.CommandLine;
using PriraTor.IO;
using PriraTor.Settings;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.StartupAndExit;

internal sealed class OverrideIniReader
{
    private readonly AppContext _appContext;

    private readonly CommonDataFolderQuery _commonDataFolderQuery;
    private readonly ILogger _logger;
    private readonly string _path;

    public OverrideIniReader(
        string path,
        AppContext app_context,
        CommonDataFolderQuery common_data_folder_query,
        ILogger logger)
    {
        _path = path;
        _appContext = app_context;
        _commonDataFolderQuery = common_data_folder_query;
        _logger = logger;
    }

    /// <summary>
    /// Order matters here: the Common Data path from the Program Files file is applied before the
    /// Common Data folder is queried for its own override.ini. A file that is absent or fails to
    /// load is left out. With neither file present, ApplyOverrides still runs on an empty list and
    /// applies its log-level default.
    /// </summary>
    public void LoadAndApply()
    {
        try
        {
            List<OverrideIni> overrides = new List<OverrideIni>();

            //
            // Program Files override
            //
            OverrideIni prog_files_override_ini = LoadProgramFilesOverrideIni();
            if (prog_files_override_ini != null)
            {
                ApplyCommonDataPathOverride(prog_files_override_ini);
                overrides.Add(prog_files_override_ini);
            }

            //
            // Common Data override has priority
            //
            OverrideIni common_data_override_ini = LoadCommonDataOverrideIni();
            if (common_data_override_ini != null)
            {
                // Inserting at index 0 gives the Common Data file priority, since every lookup
                // takes the first file that has the key.
                overrides.Insert(0, common_data_override_ini);
            }

            ApplyOverrides(overrides);
        }
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// Returns null when the file is missing or its Load reports failure; only a successful load
    /// yields an override.
    /// </summary>
    private OverrideIni LoadProgramFilesOverrideIni()
    {
        if (File.Exists(_path))
        {
            _logger.LogInformation($"Getting '{Path.GetFileName(this._path)}' contents");

            OverrideIni prog_files_override_ini = new OverrideIni(new IniConfig(_logger),
                "Program Files Override.ini");

            if (prog_files_override_ini.IniConfig.Load(_path, Encoding.Default))
            {
                return prog_files_override_ini;
            }
        }
        else
        {
            _logger.LogInformation($"Override file '{Path.GetFileName(this._path)}' not found");
        }

        return null;
    }

    /// <summary>
    /// Environment variables in the value are expanded, so a path starting with %ProgramData%
    /// becomes the actual folder. The value is used only when no Common Data folder is set yet; an
    /// existing one is kept and a warning is logged.
    /// </summary>
    private void ApplyCommonDataPathOverride(OverrideIni prog_files_override_ini)
    {
        if (prog_files_override_ini.IniConfig.TryGetStringSetting("Folder Paths", "Common Data",
                out string value))
        {
            value = System.Environment.ExpandEnvironmentVariables(value);
            if (string.IsNullOrEmpty(_appContext.Startup.CommonDataFolder))
            {
                _appContext.Startup.CommonDataFolder = value;
                _logger.LogInformation(
                    $"Overriding Common Data Folder with '{_appContext.Startup.CommonDataFolder}'");
            }
            else
            {
                _logger.LogWarning(
                    $"Not Overriding already set Common Data Folder '{_appContext.Startup.CommonDataFolder}' with '{value}'");
            }
        }
    }

    /// <summary>
    /// Looks for override.ini in the folder the query returns; null means the file is missing or
    /// did not load.
    /// </summary>
    private OverrideIni LoadCommonDataOverrideIni()
    {
        string common_data = _commonDataFolderQuery.Execute();
        string override_path = PathUtil.Combine(common_data, "override.ini");
        if (File.Exists(override_path))
        {
            _logger.LogInformation("Getting Common Data 'override.ini' contents");

            OverrideIni ini_common_data_override = new OverrideIni(new IniConfig(_logger), "Common Data override.ini");
            if (ini_common_data_override.IniConfig.Load(override_path,
                    Encoding.Default))
            {
                return ini_common_data_override;
            }
        }

        return null;
    }

    /// <summary>
    /// Each setting is looked up on its own, so different keys can come from different files.
    /// Settings absent from every file leave the startup state untouched, except for the log level
    /// below.
    /// </summary>
    public void ApplyOverrides(IReadOnlyList<OverrideIni> override_inis)
    {
        // The INI log level applies only when no level was set earlier. A missing value defaults
        // to 2, and values are clamped to 0..6 before the cast to LogLevel: 9 becomes 6 and -1
        // becomes 0.
        if (!_appContext.Startup.MinSeverityLevelSet)
        {
            int new_ini_log_level = TryGetIntegerSetting(override_inis, "Debug", "Log Level", out int value_log_level)
                ? value_log_level
                : 2;
            _appContext.Startup.MinSeverityLevel = (Microsoft.Extensions.Logging.LogLevel)Math.Min(Math.Max(new_ini_log_level, 0), 6);
        }

        // LogTargets still equal to File is treated as not yet overridden; any other value was set
        // earlier and is kept.
        if (TryGetIntegerSetting(override_inis, "Debug", "Debugging Method", out int value_debugging_method))
        {
            if (_appContext.LogTargets == LogTargets.File)
            {
                _logger.LogInformation($"Overriding Debugging Method with '{value_debugging_method}'");
                _appContext.LogTargets = (LogTargets)value_debugging_method;
            }
            else
            {
                _logger.LogWarning(
                    $"Not overriding previously overriden Debugging Method '{_appContext.LogTargets}' with '{value_debugging_method}'");
            }
        }

        if (TryGetBooleanSetting(override_inis, "Debug", "DebugMemory", out bool value_debug_memory_usage))
        {
            _appContext.Startup.DebugMemoryUsage = value_debug_memory_usage;
        }

        if (TryGetBooleanSetting(override_inis, "Debug", "DebugGdiObjects", out bool value_debug_gdi_objects))
        {
            _appContext.Startup.DebugGdiObjectUsage = value_debug_gdi_objects;
        }

        if (TryGetStringSetting(override_inis, "Startup", "SettingsTemplateFolder",
                out string value_template_folder))
        {
            _appContext.Startup.SettingsTemplateFolder = value_template_folder;
        }

        // Reads InstanceName1, InstanceName2 and so on, appending each one. The loop stops at the
        // first number with no value in any file, so with keys 1, 2 and 4 only the first two are
        // added.
        int i = 1;
        while (true)
        {
            if (!TryGetStringSetting(override_inis, "Startup", $"InstanceName{i}",
                    out string value_instance_name))
            {
                break;
            }

            _appContext.Startup.InstanceNames.Add(value_instance_name);
            ++i;
        }

        if (TryGetStringSetting(override_inis, "Configuration", "ProfileServerUrl", out string value_config_server_url))
        {
            _appContext.Startup.ConfigProfileServerUrl = value_config_server_url;
        }

        if (TryGetStringSetting(override_inis, "Configuration", "ProfileServerApiKey", out string value_config_server_api_key))
        {
            _appContext.Startup.ConfigProfileServerApiKey = value_config_server_api_key;
        }

        if (TryGetStringSetting(override_inis, "Configuration", "ProfileServerTenantId", out string value_config_server_tenant_id))
        {
            _appContext.Startup.ConfigProfileServerTenantId = value_config_server_tenant_id;
        }

        if (TryGetStringSetting(override_inis, "Configuration", "ProfilePath", out string value_config_profile_path))
        {
            _appContext.Startup.ConfigProfilePath = value_config_profile_path;
        }

        if (TryGetBooleanSetting(override_inis, "Configuration", "AddMachineNameToProfiles",
                out bool value_add_machine_name_to_profiles))
        {
            _appContext.Startup.AddMachineNameToProfiles = value_add_machine_name_to_profiles;
        }

        if (TryGetStringSetting(override_inis, "Configuration", "Profiles", out string value_profiles))
        {
            // Splits on commas without trimming or dropping empty entries, so "A,,B" gives three
            // entries with an empty middle one.
            _appContext.Startup.ConfigProfiles = value_profiles.Split(',', StringSplitOptions.None).ToList();
        }

        if (TryGetStringSetting(override_inis, "Startup", "CommandLine", out string value_command_line))
        {
            // A blank or whitespace-only command line is ignored.
            if (!string.IsNullOrWhiteSpace(value_command_line))
            {
                _logger.LogInformation("Command line (common): " + value_command_line);
                // SharedArguments is built over the parser before parsing; a failed parse applies
                // nothing.
                ArgumentParser arguments = new ArgumentParser(string.Empty, false, _logger);
                SharedArguments shared_arguments = new SharedArguments(arguments);
                ParseResult parsing_context = arguments.Parse(value_command_line);
                if (parsing_context.Succeeded)
                {
                    // DebugToScreen is saved first so that Tools and Maintenance modes keep their
                    // earlier value even if the shared arguments change it. The mode is checked
                    // after the arguments are processed.
                    bool debug_to_screen_setting = _appContext.Startup.DebugToScreen;

                    StartupCommon.ProcessSharedCommandLineArguments(shared_arguments, _appContext, _logger);

                    if (_appContext.Startup.Mode is ExecutionMode.Tools or ExecutionMode.Maintenance)
                    {
                        _appContext.Startup.DebugToScreen = debug_to_screen_setting;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The lambda writes into captured_value on each try, and FirstOrDefault stops at the first
    /// file that succeeds, so captured_value holds that file's value. When no file has the key, the
    /// out value is reset to empty rather than left with whatever a failed try wrote. Each value
    /// found is logged together with the name of its file.
    /// </summary>
    private bool TryGetStringSetting(
        IReadOnlyList<OverrideIni> override_inis,
        string section,
        string key,
        out string value)
    {
        string captured_value = string.Empty;
        OverrideIni selected_ini = override_inis.FirstOrDefault(o =>
            o.IniConfig.TryGetStringSetting(section, key, out captured_value));

        if (selected_ini != null)
        {
            value = captured_value;

            _logger.LogInformation("Loading override {section:l}.{key:l} = '{captured_value:l}' from '{name:l}'",
                section, key, captured_value, selected_ini.Name);

            return true;
        }

        value = string.Empty;

        return false;
    }

    /// <summary>
    /// Uses the same first-match rule as the string lookup; a missing key yields 0 and false.
    /// </summary>
    private bool TryGetIntegerSetting(
        IReadOnlyList<OverrideIni> override_inis,
        string section,
        string key,
        out int value)
    {
        int captured_value = 0;
        OverrideIni selected_ini = override_inis.FirstOrDefault(o =>
            o.IniConfig.TryGetIntegerSetting(section, key, out captured_value));

        if (selected_ini != null)
        {
            value = captured_value;

            _logger.LogInformation("Loading override {section:l}.{key:l} = {captured_value} from '{ini.Name:l}'",
                section, key, captured_value, selected_ini.Name);

            return true;
        }

        value = 0;

        return false;
    }

    /// <summary>
    /// Uses the same first-match rule; a missing key yields false for both the value and the
    /// result.
    /// </summary>
    private bool TryGetBooleanSetting(
        IReadOnlyList<OverrideIni> override_inis,
        string section,
        string key,
        out bool value)
    {
        var captured_value = false;
        OverrideIni selected_ini = override_inis.FirstOrDefault(o =>
            o.IniConfig.TryGetBooleanSetting(section, key, out captured_value));

        if (selected_ini != null)
        {
            value = captured_value;

            _logger.LogInformation("Loading override {section:l}.{key:l} = {captured_value} from '{ini.Name:l}'",
                section, key, captured_value, selected_ini.Name);

            return true;
        }

        value = false;

        return false;
    }
}
