/*
 * An IWindowPositioner that restores and remembers a window's position through a
 * WindowPositionConfigStore in the "Settings" section. The WindowHelper and the store are created
 * on first use and then reused, so later calls keep the first window's helper and store name.
 */
using System;
using System.Windows;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using PriraTor.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.UI.Wpf;

class WindowPositionFromSettings : IWindowPositioner
{
    private readonly IntPtr _ownerWindowHandle;
    private readonly IConfigFile _settings;
    private readonly string _windowName;
    private readonly WindowStartPositions _startPosition;
    private readonly ILogger _logger;

    private WindowHelper? _windowHelper;
    private WindowPositionConfigStore? _windowStore;

    public WindowPositionFromSettings(
        IConfigFile settings, 
        IntPtr owner_window_handle,
        ILogger logger,
        WindowStartPositions start_position = WindowStartPositions.Default,
        string? window_name = null)
    {
        _settings          = settings;
        _ownerWindowHandle = owner_window_handle;
        _logger            = logger;
        _startPosition     = start_position;
        // Null becomes empty, which StoreForWindow treats as a signal to use the window's type
        // name.
        _windowName        = window_name ?? string.Empty;
    }

    public void ApplyPosition(Window window)
    {
        if (_windowHelper is null)
        {
            _windowHelper = new WindowHelper(window);
        }

        WindowUtil.PositionSavedWindow(StoreForWindow(window), window, _windowHelper, _ownerWindowHandle, _startPosition);
        // The owner is set only for a non-zero handle, and only after the window has been
        // positioned.
        if (IntPtr.Zero != _ownerWindowHandle)
        {
            _windowHelper.SetOwner(_ownerWindowHandle);
        }
    }

    private WindowPositionConfigStore StoreForWindow(Window window)
    {
        if (null == _windowStore)
        {
            var name = !string.IsNullOrEmpty(_windowName) ? _windowName : window.GetType().Name;
            _windowStore = new WindowPositionConfigStore(name, _settings, "Settings", _logger);
        }

        return _windowStore;
    }

    /// <summary>
    /// _windowHelper is set only by ApplyPosition, so it is null here if ApplyPosition has not run.
    /// </summary>
    public void RememberPosition(Window window) => WindowUtil.SaveWindowPosition(window, _windowHelper, StoreForWindow(window));
}
