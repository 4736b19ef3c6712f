/*
 * Converts path settings both ways: a blank setting becomes the default path and any other setting
 * has its environment variables expanded. In reverse, the exact default path is stored as empty
 * and any other path is un-expanded.
 */
using PriraTor.Environment.Windows;
using PriraTor.IO;

namespace PriraTor.Core.Configuration;

public class PathSettingConverter
{
    private readonly string _defaultPath;

    public PathSettingConverter(string default_path)
    {
        _defaultPath = default_path;
    }

    public string ExpandPathSettingOrDefault(string setting_value)
    {
        if (string.IsNullOrWhiteSpace(setting_value))
        {
            return _defaultPath;
        }

        return System.Environment.ExpandEnvironmentVariables(setting_value);
    }

    public string UnExpandPathSettingOrEmptyWhenDefault(string path_value)
    {
        return path_value == _defaultPath ? string.Empty : WindowsEnvironment.UnExpandEnvironmentVariables(path_value, true);
    }
}
