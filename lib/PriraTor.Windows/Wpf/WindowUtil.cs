/*
 * Places WPF windows at a stored position or a start position, and saves their position back to an
 * IWindowPositionStore. PositionAndShowDialog runs the whole cycle. PositionSavedWindow loads the
 * stored bounds, offering the window's current bounds as the default. PositionWindow applies them
 * when they still touch the working area and falls back to the start position otherwise. The
 * dialog is then shown modally, and the position is saved even if showing it fails. Screen areas
 * arrive in device pixels and are divided by the window's DPI scale.
 */
using System.Windows;
using System.Windows.Media;
using Size = System.Windows.Size;

namespace PriraTor.Windows.Wpf;

/// <summary>
/// Places WPF windows from a start position or a saved position, and saves their position again.
/// Sizes are in device-independent units; a saved position that no longer lies on a screen falls
/// back to the start position.
/// </summary>
public static class WindowUtil
{
    public static WindowPosition ExtractWindowPosition(Window window)
    {
        // RestoreBounds holds the normal bounds of a maximised window.
        var bounds = window.WindowState == WindowState.Normal
            ? new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight)
            : window.RestoreBounds;
        // A minimised window also reports its RestoreBounds here; the saved Minimized state is
        // turned back to Normal when the window is next positioned.
        return new WindowPosition { State = window.WindowState, Bounds = bounds };
    }

    /// <summary>The working area of the screen that holds the window, in device-independent units.</summary>
    public static Rect GetScreenWorkingArea(Window window, IntPtr window_handle)
    {
        // A zero handle means the primary screen; when no screen is found the area is empty.
        var screen = window_handle != IntPtr.Zero
            ? System.Windows.Forms.Screen.FromHandle(window_handle)
            : System.Windows.Forms.Screen.PrimaryScreen;
        var area = screen?.WorkingArea ?? System.Drawing.Rectangle.Empty;
        var dpi = VisualTreeHelper.GetDpi(window);
        // For example, a 1920x1040-pixel working area at 150% scaling (DpiScale 1.5) becomes
        // 1280x693.33 units.
        return new Rect(area.Left / dpi.DpiScaleX, area.Top / dpi.DpiScaleY, area.Width / dpi.DpiScaleX, area.Height / dpi.DpiScaleY);
    }

    public static bool? PositionAndShowDialog(Window window, IWindowPositionStore store, IntPtr owner_window_handle, WindowStartPositions start_position)
    {
        var helper = new WindowHelper(window);
        PositionSavedWindow(store, window, helper, owner_window_handle, start_position);
        // The owner is attached after positioning and before ShowDialog; without an owner handle
        // the dialog has no owner.
        if (owner_window_handle != IntPtr.Zero)
        {
            helper.SetOwner(owner_window_handle);
        }

        try
        {
            return window.ShowDialog();
        }
        finally
        {
            // Saving in finally records the position even when ShowDialog throws.
            SaveWindowPosition(window, helper, store);
        }
    }

    /// <summary>
    /// Places the window at its saved position, or, where none was saved, at the start position with the
    /// given default size (an empty size keeps the window's own size).
    /// </summary>
    public static void PositionSavedWindow(IWindowPositionStore store, Window window, WindowHelper? helper, IntPtr owner_handle,
        WindowStartPositions start_position, Size default_size = default)
    {
        // Whether the window can be resized is passed to the store on both load and save.
        bool allow_resize = window.ResizeMode is ResizeMode.CanResize or ResizeMode.CanResizeWithGrip;
        // An empty or 0x0 default size means the window's own Width and Height, or its actual size
        // where they are NaN, as they are for auto-sized windows.
        var size = default_size.IsEmpty || (default_size.Width == 0 && default_size.Height == 0)
            ? new Size(double.IsNaN(window.Width) ? window.ActualWidth : window.Width, double.IsNaN(window.Height) ? window.ActualHeight : window.Height)
            : default_size;
        // A NaN Left or Top counts as 0 in the default bounds offered to the store.
        var default_bounds = new Rect(window.Left is double l && !double.IsNaN(l) ? l : 0, window.Top is double t && !double.IsNaN(t) ? t : 0, size.Width, size.Height);
        var saved = store.Load(window.WindowState, default_bounds, allow_resize);
        // The bounds are whatever the store returned; when they are empty, PositionWindow takes
        // the start-position path.
        var bounds = start_position == WindowStartPositions.Default && saved.Bounds.IsEmpty ? Rect.Empty : saved.Bounds;
        PositionWindow(window, helper ?? new WindowHelper(window), owner_handle, start_position, bounds, default_bounds, saved.State, size);
    }

    public static void PositionWindow(Window window, WindowHelper helper, IntPtr? owner_handle, WindowStartPositions start_position,
        Rect bounds, Rect default_bounds, WindowState state, Size default_size)
    {
        var work_area = GetScreenWorkingArea(window, owner_handle ?? IntPtr.Zero);
        // Stored bounds are used when they overlap the working area, or when no working area is
        // known. For example, a window stored at Left 3000 on a single 1920-unit-wide screen falls
        // back to the start position.
        if (!bounds.IsEmpty && (work_area.IsEmpty || work_area.IntersectsWith(bounds)))
        {
            // A saved position that is still on screen wins over the start position.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = bounds.Left;
            window.Top = bounds.Top;
            window.Width = bounds.Width;
            window.Height = bounds.Height;
        }
        else
        {
            // The default size is applied only when both sides are positive.
            if (!default_size.IsEmpty && default_size.Width > 0 && default_size.Height > 0)
            {
                window.Width = default_size.Width;
                window.Height = default_size.Height;
            }

            switch (start_position)
            {
                case WindowStartPositions.CentreOwner:
                    // With no owner handle, centring on the owner falls back to centring on the
                    // screen.
                    window.WindowStartupLocation = owner_handle is null || owner_handle == IntPtr.Zero
                        ? WindowStartupLocation.CenterScreen
                        : WindowStartupLocation.CenterOwner;
                    break;
                case WindowStartPositions.CentreScreen:
                case WindowStartPositions.ParentCentreScreen:
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;
                case WindowStartPositions.CentreInVisibleScreenArea:
                case WindowStartPositions.RestoreLastPosition:
                    // With no known working area the location is left unchanged; otherwise Max(0,
                    // ...) pins a window larger than the area to its top-left corner. For example,
                    // an 800-wide window in a 1280-wide area gets Left = area.Left + 240.
                    if (!work_area.IsEmpty)
                    {
                        window.WindowStartupLocation = WindowStartupLocation.Manual;
                        double width = double.IsNaN(window.Width) ? window.ActualWidth : window.Width;
                        double height = double.IsNaN(window.Height) ? window.ActualHeight : window.Height;
                        window.Left = work_area.Left + Math.Max(0, (work_area.Width - width) / 2);
                        window.Top = work_area.Top + Math.Max(0, (work_area.Height - height) / 2);
                    }
                    break;
                default:
                    // Any other start position, such as Default, reuses the default bounds'
                    // corner, which is the window's own Left and Top, or 0 where they were NaN.
                    window.WindowStartupLocation = WindowStartupLocation.Manual;
                    if (!default_bounds.IsEmpty)
                    {
                        window.Left = default_bounds.Left;
                        window.Top = default_bounds.Top;
                    }
                    break;
            }
        }

        // A window never reopens minimised.
        window.WindowState = state == WindowState.Minimized ? WindowState.Normal : state;
    }

    public static void SaveWindowPosition(Window window, WindowHelper? helper, IWindowPositionStore store)
    {
        bool allow_resize = window.ResizeMode is ResizeMode.CanResize or ResizeMode.CanResizeWithGrip;
        // The position is read at the moment of saving, so a maximised window stores its restore
        // bounds together with the Maximized state.
        store.Save(ExtractWindowPosition(window), allow_resize);
    }
}
