/*
 * Keeps one window's position in one section of a config file and reads it back with defaults.
 * Load and Save map WindowState to small integers and handle Left and Top. Width and Height are
 * handled only for resizable windows. Errors in Load or Save are logged and swallowed.
 */
using System;
using PriraTor.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf;

/// <summary>
/// Stores one window's state and bounds as settings named after the window, for example
/// "MyDialog_Left" and "MyDialog_State". Disposing the store writes the config file when the store
/// saved a position into it.
/// </summary>
class WindowPositionConfigStore : PriraTor.Windows.Wpf.IWindowPositionStore, IDisposable
{
    /// <summary>
    /// Set by a successful Save and cleared when Dispose writes the file, so repeated Dispose calls
    /// write nothing more until the next Save.
    /// </summary>
    private bool _saved;

    private readonly string _windowName;
    private readonly IConfigFile _configFile;
    private readonly string _sectionName;
    private readonly ILogger _logger;

    public WindowPositionConfigStore(
        string window_name,
        IConfigFile config_file,
        string section_name,
        ILogger logger)
    {
        // All three of these arguments are required, but the logger is not checked.
        if (string.IsNullOrEmpty(window_name))
        {
            throw new ArgumentException("No window name provided", nameof(window_name));
        }

        if (null == config_file)
        {
            throw new ArgumentException($"No config file provided for window '{window_name}'", nameof(config_file));
        }

        if (string.IsNullOrEmpty(section_name))
        {
            throw new ArgumentException($"No section name provided for window '{window_name}'", nameof(section_name));
        }

        _windowName = window_name;
        _configFile = config_file;
        _sectionName = section_name;
        _logger = logger;
    }

    private string GetSettingName(string suffix) => _windowName + "_" + suffix;

    public PriraTor.Windows.Wpf.WindowPosition Load(
        System.Windows.WindowState default_window_state,
        System.Windows.Rect default_bounds,
        bool allow_resize)
    {
        PriraTor.Windows.Wpf.WindowPosition position = new();
        
        try
        {
            // If no State setting exists, the caller's default state is used, passed through the
            // same integer mapping.
            int window_state = _configFile.GetSetting(_sectionName,
                    GetSettingName("State"),
                    IntegerFromWindowState(default_window_state));
            
            position.State = WindowStateFromInteger(window_state);

            // Bounds are read only when a Left setting exists. Otherwise Bounds keeps whatever
            // WindowPosition starts with, and default_bounds is not copied in.
            if (_configFile.SettingExists(_sectionName, GetSettingName("Left")))
            {
                double fLeft   = _configFile.GetSetting(_sectionName, GetSettingName("Left"  ), default_bounds.Left);
                double fTop    = _configFile.GetSetting(_sectionName, GetSettingName("Top"   ), default_bounds.Top );
                // Fixed-size windows ignore any saved size and always take the default width and
                // height.
                double fWidth  = allow_resize ? _configFile.GetSetting(_sectionName, GetSettingName("Width" ), default_bounds.Width ) : default_bounds.Width;
                double fHeight = allow_resize ? _configFile.GetSetting(_sectionName, GetSettingName("Height"), default_bounds.Height) : default_bounds.Height;

                // A NaN or negative size rejects all four values: the loaded state is kept, but
                // Bounds stays unset. For example, a stored Width of -1 logs a warning and returns
                // only the state.
                if (double.IsNaN(fWidth) || fWidth < 0 || double.IsNaN(fHeight) || fHeight < 0)
                {
                    _logger.LogWarning(
                        $"Invalid {(allow_resize ? "resizable" : "fixed")} window '{_windowName}' loaded (L {fLeft}, T {fTop}, W {fWidth}, H {fHeight}) ");

                    return position;
                }

                position.Bounds = new(fLeft, fTop, fWidth, fHeight);
            }
        } 
        catch (Exception ex)
        {
            // On an exception, the partly filled position is returned, for example with the state
            // read before a bounds lookup failed.
            _logger.LogError("{ex}", ex);
        }

        return position;
    }

    public void Save(PriraTor.Windows.Wpf.WindowPosition position, bool allow_resize)
    {
        try
        {
            // A minimised state is not written, so the state stored earlier stays in place.
            if (position.State != System.Windows.WindowState.Minimized)
            {
                _configFile.SaveSetting( _sectionName, 
                    GetSettingName("State" ), IntegerFromWindowState(position.State));
            }

            _configFile.SaveSetting( _sectionName, GetSettingName("Left" ), position.Bounds.Left );
            _configFile.SaveSetting( _sectionName, GetSettingName("Top"  ), position.Bounds.Top  );

            if (allow_resize)
            {
                _configFile.SaveSetting( _sectionName, GetSettingName("Width" ), position.Bounds.Width  );
                _configFile.SaveSetting( _sectionName, GetSettingName("Height"), position.Bounds.Height );
            }

            // This is reached only when every write succeeded. A failure part-way leaves the
            // earlier writes made, but the store is not marked for saving.
            _saved = true;
        } 
        catch (Exception ex)
        {
            _logger.LogError("{ex}", ex);
        }
    }


    /// <summary>
    /// Unknown values map to 0 (Normal), which matches WindowStateFromInteger's fallback: a stored
    /// 7 loads as Normal.
    /// </summary>
    private static int IntegerFromWindowState(System.Windows.WindowState value) => value switch
    {
        System.Windows.WindowState.Normal    => 0,
        System.Windows.WindowState.Minimized => 1,
        System.Windows.WindowState.Maximized => 2,
        _ => 0,
    };

    private static System.Windows.WindowState WindowStateFromInteger(int value) => value switch
    {
        0 => System.Windows.WindowState.Normal   ,
        1 => System.Windows.WindowState.Minimized,
        2 => System.Windows.WindowState.Maximized,
        _ => System.Windows.WindowState.Normal   ,
    };

    public void Dispose()
    {
        // A read-only config file is never written, and in that case the flag stays set.
        if (_saved && !_configFile.ReadOnly)
        {
            _saved = false;
            _configFile.Save();
        }
    }
}
