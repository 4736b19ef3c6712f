/*
 * Writes startup instance names into an INI file, loading the existing file first when there is
 * one and otherwise setting the path for a new file. Each name is written under the Startup
 * section.
 */
using PriraTor.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Settings;

public class OverrideIniWriter {
    readonly string _filePath;
    readonly ILogger _logger;

    public OverrideIniWriter(string file_path, ILogger logger) {
        _filePath = file_path;
        _logger = logger;
    }

    public void SaveInstanceNames(string[] instance_names) {
        var ini_config = new IniConfig(_logger);

        if (File.Exists(_filePath)) {
            ini_config.Load(_filePath);

        } else {
            ini_config.FilePath = _filePath;
        }

        // Keys are one-based: index 0 is written as InstanceName1, index 1 as InstanceName2.
        for (int i = 0; i < instance_names.Length; i++) {
            ini_config.SaveSetting("Startup", $"InstanceName{i + 1}", instance_names[i]);
        }

        ini_config.Save();
    }
}
