/*
 * Static helpers that create a WPF dialog, attach its presenter, restore its saved position and
 * show it modally over an owner window. The overloads lead into PositionAndShowDialog, which names
 * a position store after the window and passes it to WindowUtil. The titled forms put the
 * application name in front of the title, and the IWin32Window forms turn a null owner into
 * IntPtr.Zero. AttachLoggerKeyBindings adds two Ctrl+Alt shortcuts that switch on extra loggers at
 * run time.
 */
using System;
using PriraTor.Settings;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows.Wpf;
using System.Windows;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Logging;

namespace PriraTor.Desktop.UI.Wpf;


static class WindowManagerDeprecated
{
    /// <summary>
    /// The presenter is attached before the dialog is shown, because showing a modal window blocks
    /// until it closes.
    /// </summary>
    public static bool? PositionAndShowDialog<TView>(
        IConfigFile config_file,
        IPresenterDeprecated<Window> presenter,
        IntPtr owner_window_handle,
        ILogger logger,
        WindowStartPositions start_position = WindowStartPositions.Default,
        string? window_name = null)
        where TView : Window, new()
    {
        TView view = new();
        presenter.AttachView(view);

        return PositionAndShowDialog(
            config_file,
            view,
            owner_window_handle,
            logger,
            start_position,
            window_name);
    }


    public static bool? PositionAndSetTitleAndShowDialog<TView>(
        IConfigFile config_file,
        IPresenterDeprecated<Window> presenter,
        string title_suffix,
        System.Windows.Forms.IWin32Window? owner,
        ILogger logger,
        WindowStartPositions start_position = WindowStartPositions.Default,
        string? window_name = null)
        where TView : Window, new()
    {
        // A null owner is passed on as IntPtr.Zero.
        return PositionAndSetTitleAndShowDialog<TView>(
            config_file,
            presenter,
            title_suffix,
            owner?.Handle ?? IntPtr.Zero,
            logger,
            start_position,
            window_name);
    }

    /// <summary>The named form: alignment is where the dialog starts.</summary>
    public static bool? PositionAndSetTitleAndShowDialog<TView>(
        IConfigFile config_file,
        IPresenterDeprecated<Window> presenter,
        string title_suffix,
        System.Windows.Forms.IWin32Window? owner,
        ILogger logger,
        WindowStartPositions? alignment,
        string? window_name = null)
        where TView : Window, new()
        => PositionAndSetTitleAndShowDialog<TView>(config_file, presenter, title_suffix, owner, logger, alignment ?? WindowStartPositions.Default, window_name);

    /// <summary>The named form the search-and-redact dialogs use (settings, title, window_start_position).</summary>
    public static bool? PositionAndSetTitleAndShowDialog<TView>(
        IConfigFile settings,
        IPresenterDeprecated<Window> presenter,
        string title,
        System.Windows.Forms.IWin32Window? owner,
        ILogger logger,
        WindowStartPositions window_start_position)
        where TView : Window, new()
        => PositionAndSetTitleAndShowDialog<TView>(settings, presenter, title, owner, logger, window_start_position, null);

    public static bool? PositionAndSetTitleAndShowDialog<TView>(
        IConfigFile config_file,
        IPresenterDeprecated<Window> presenter,
        string title_suffix,
        IntPtr owner_window_handle,
        ILogger logger,
        WindowStartPositions start_position = WindowStartPositions.Default,
        string? window_name = null)
        where TView : Window, new()
    {
        // For example, a suffix of "Token Manager" gives the title "<application name> - Token
        // Manager".
        TView view = new()
        {
            Title = PriraTor.Core.Common.ApplicationInstance.ApplicationInfo.ApplicationName + " - " + title_suffix
        };

        presenter.AttachView(view);

        return PositionAndShowDialog(
            config_file,
            view,
            owner_window_handle,
            logger,
            start_position,
            window_name);
    }


    /// <summary>
    /// This works on a window that already exists, so callers that build their own view can still
    /// use the saved-position logic.
    /// </summary>
    public static bool? PositionAndShowDialog(
        IConfigFile config_file,
        Window window,
        IntPtr owner_window_handle,
        ILogger logger,
        WindowStartPositions start_position = WindowStartPositions.Default,
        string? window_name = null)
    {
        // Without a name, the type name is used, so every instance of one window class shares the
        // same saved settings, such as "TokenManagerDialogView_Left".
        if (string.IsNullOrEmpty(window_name))
            window_name = window.GetType().Name;

        // Positions are kept in the "Settings" section of the config file, and the store is handed
        // to WindowUtil.
        WindowPositionConfigStore store = new(window_name, config_file, "Settings", logger);
        return PriraTor.Windows.Wpf.WindowUtil.PositionAndShowDialog(window, store, owner_window_handle, start_position);
    }


    /// <summary>
    /// Ctrl+Alt+D turns on the screen logger, and Ctrl+Alt+L turns on both the screen and file
    /// loggers. If adding the bindings fails, the error is logged and not thrown.
    /// </summary>
    public static void AttachLoggerKeyBindings(
        UIElement window,
        ILogger        logger)
    {
        try
        {
            window.InputBindings.Add(new InputBinding(
                new DelegateCommand(() => addLoggers(false)),
                new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt)));

            window.InputBindings.Add(new InputBinding(
                new DelegateCommand(() => addLoggers(true)),
                new KeyGesture(Key.L, ModifierKeys.Control | ModifierKeys.Alt)));
        } 
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }
    
    /// <summary>
    /// This only enables loggers; nothing here turns them off again.
    /// </summary>
    static internal void addLoggers(bool log_to_file)
    {
        // Add extra loggers
        
        OILogController.Instance.SetLoggerEnabled("Screen", true);

        // The (optional) provider might not even exist and will also
        // have to be enabled in the output templates regardless

        if (log_to_file)
            OILogController.Instance.SetLoggerEnabled("File", true);
    }
}
