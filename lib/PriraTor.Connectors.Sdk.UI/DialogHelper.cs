/*
 * Chooses where a connector dialog opens, shows it modally through IDialog, and records where it
 * was when it closed. ShowDialog checks the accepted-dialog flags, places the dialog through
 * PositionDialog, runs the pre-show callback, shows the dialog, copies its final rectangle, resize
 * flag and state back through ReadPosition, then runs the post-show callback. The ISetting
 * overloads wrap this by parsing a WindowPosition from the setting's text and writing it back
 * afterwards. WindowDialogAdapter and FormDialogAdapter map a WPF Window and a Windows Forms Form
 * onto the same IDialog members, translating the state and startup-location enums each way.
 */
using System.Windows;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Sdk.UI;

/// <summary>
/// Positions and shows one connector dialog (written for the build from the shared WindowManager, its caller; no part
/// holds it). A dialog is shown only where the application accepts user prompts (the context's AcceptableDialogs);
/// otherwise the caller's abort value is answered without showing anything. The position a dialog had is put back
/// (when one was remembered) and read again after it closes.
/// </summary>
internal sealed class DialogHelper
{
    /// <summary>
    /// The logger may be null. Its only use goes through ?., so a null logger just drops the
    /// warning.
    /// </summary>
    private readonly ILogger _logger;
    private readonly IDialog _dialog;
    private readonly DialogFilter _acceptableDialogs;

    public DialogHelper(ILogger logger, IDialog dialog, DialogFilter acceptable_dialogs)
    {
        _logger = logger;
        // Only the dialog is required, so a null dialog fails here in the constructor rather than
        // at the first show.
        _dialog = dialog ?? throw new ArgumentNullException(nameof(dialog));
        // This is a flags value. Only its DialogFilter.UserPrompts bit is tested, bitwise, and no
        // other bit is consulted here.
        _acceptableDialogs = acceptable_dialogs;
    }

    /// <summary>Remembered bounds win; without them the manual rectangle is used when the location is Manual.</summary>
    public void PositionDialog(IntPtr owner_handle, WindowPosition position, WindowStartupLocation startup_location, Rect manual_position)
    {
        // A position counts as remembered only when it is non-null and its rectangle is not empty.
        // Otherwise the startup location and manual rectangle decide the placement.
        if (position != null && !position.Rectangle.IsEmpty)
        {
            _dialog.StartupLocation = WindowStartupLocation.Manual;
            var rect = position.Rectangle;
            // The remembered size is used only if the dialog is resizable now and the position
            // also says it was sizable. For example, remembered 100,50,800,600 on a fixed 400×300
            // dialog becomes 100,50,400,300, so only the location is restored.
            if (!(_dialog.AllowResize && position.Sizable))
            {
                // Only a resizable dialog takes back its remembered size; others keep their own.
                var current = _dialog.WindowRect;
                rect = new Rect(rect.Left, rect.Top, current.Width, current.Height);
            }
            _dialog.WindowRect = rect;
            // Maximized is restored only under the same two conditions as the size. Any other
            // remembered state, including Minimized, opens as Normal.
            _dialog.WindowState = _dialog.AllowResize && position.Sizable && position.WindowState == WindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
            return;
        }

        // CenterOwner with no owner handle has nothing to center on, so it becomes CenterScreen.
        // Every other location passes through unchanged.
        _dialog.StartupLocation = startup_location == WindowStartupLocation.CenterOwner && owner_handle == IntPtr.Zero
            ? WindowStartupLocation.CenterScreen
            : startup_location;
        // This test uses the caller's startup_location, not the adjusted value. A Manual location
        // with an empty rectangle leaves the dialog's current rectangle untouched.
        if (startup_location == WindowStartupLocation.Manual && !manual_position.IsEmpty)
        {
            _dialog.WindowRect = manual_position;
        }
    }

    public T ShowDialog<T>(WindowPosition position, IntPtr owner_handle, WindowStartupLocation startup_location, Rect manual_position, Func<bool> pre_show_event, Func<bool> post_show_event, T abort_value)
    {
        // When the UserPrompts bit is clear, nothing is positioned or shown and the position
        // object is not changed. The ISetting overload then writes back only the text it read.
        if ((_acceptableDialogs & DialogFilter.UserPrompts) == 0)
        {
            _logger?.LogWarning("A dialog was not shown: the application accepts no user prompts now");
            return abort_value;
        }

        // Positioning happens before pre_show_event, so the callback sees the dialog already
        // placed. If the callback returns false, the call aborts after the rectangle and startup
        // location have already been changed.
        PositionDialog(owner_handle, position, startup_location, manual_position);
        if (pre_show_event != null && !pre_show_event())
        {
            return abort_value;
        }

        // This blocks until the dialog closes. The adapters return the Window's nullable bool or
        // the Form's DialogResult, boxed as object.
        var result = _dialog.ShowDialog(owner_handle);
        // The final bounds are copied whenever a position object was given, whatever the result. A
        // dialog that was cancelled still overwrites the remembered position.
        if (position != null)
        {
            ReadPosition(position);
        }
        // The bool returned by post_show_event is ignored, so it cannot change the result.
        post_show_event?.Invoke();
        // A null result, or a result of another type, yields abort_value. For example, asking for
        // a DialogResult from a WPF dialog, which returns a nullable bool, always gives
        // abort_value.
        return result is T value ? value : abort_value;
    }

    /// <summary>The same, with the position kept in a connector setting (WindowPosition's string form).</summary>
    public void PositionDialog(IntPtr owner_handle, ISetting position, WindowStartupLocation startup_location, Rect manual_position) =>
        PositionDialog(owner_handle, Read(position), startup_location, manual_position);

    /// <summary>The same, with the position kept in a connector setting, which gets the position the dialog closed at.</summary>
    public T ShowDialog<T>(ISetting position, IntPtr owner_handle, WindowStartupLocation startup_location, Rect manual_position, Func<bool> pre_show_event, Func<bool> post_show_event, T abort_value)
    {
        // The setting is parsed even when it is null, because Read passes setting?.Value straight
        // to ReadFromString.
        var window_position = Read(position);
        var result = ShowDialog(window_position, owner_handle, startup_location, manual_position, pre_show_event, post_show_event, abort_value);
        // The setting is written back even when the result is abort_value. An empty rectangle
        // leaves the setting's old text in place.
        if (position != null && !window_position.Rectangle.IsEmpty)
        {
            position.Value = window_position.WriteToString();
        }
        return result;
    }

    private static WindowPosition Read(ISetting setting)
    {
        // Read always returns a new object and never null, so the caller can read Rectangle
        // without a null check.
        var position = new WindowPosition();
        position.ReadFromString(setting?.Value);
        return position;
    }

    /// <summary>
    /// ReadPosition is public so a caller can capture the current bounds itself. Unlike ShowDialog,
    /// it does no null check, so a null position fails on the first assignment.
    /// </summary>
    public void ReadPosition(WindowPosition position)
    {
        position.Rectangle = _dialog.WindowRect;
        position.Sizable = _dialog.AllowResize;
        position.WindowState = _dialog.WindowState;
    }
}

/// <summary>A WPF window as a dialog.</summary>
internal sealed class WindowDialogAdapter(Window window) : IDialog
{
    public Rect WindowRect
    {
        get => new(window.Left, window.Top, window.Width, window.Height);
        // The tuple assignment sets Left, Top, Width and Height one after another, each as its own
        // WPF property change.
        set => (window.Left, window.Top, window.Width, window.Height) = (value.Left, value.Top, value.Width, value.Height);
    }

    public WindowState WindowState
    {
        // The conversion goes through int, so it depends on the connector WindowState having the
        // same numeric values as the WPF enum. The setter depends on the same thing.
        get => (WindowState)(int)window.WindowState;
        set => window.WindowState = (System.Windows.WindowState)(int)value;
    }

    public WindowStartupLocation StartupLocation
    {
        // Any WPF location other than the two centered ones reads back as Manual.
        get => window.WindowStartupLocation switch
        {
            System.Windows.WindowStartupLocation.CenterOwner => WindowStartupLocation.CenterOwner,
            System.Windows.WindowStartupLocation.CenterScreen => WindowStartupLocation.CenterScreen,
            _ => WindowStartupLocation.Manual,
        };
        // StaggeredParent has no WPF counterpart and is applied as CenterOwner, so it never reads
        // back as StaggeredParent.
        set => window.WindowStartupLocation = value switch
        {
            WindowStartupLocation.CenterOwner or WindowStartupLocation.StaggeredParent => System.Windows.WindowStartupLocation.CenterOwner,
            WindowStartupLocation.CenterScreen => System.Windows.WindowStartupLocation.CenterScreen,
            _ => System.Windows.WindowStartupLocation.Manual,
        };
    }

    /// <summary>
    /// Only CanResize and CanResizeWithGrip count as resizable. NoResize and CanMinimize do not, so
    /// PositionDialog keeps their own size.
    /// </summary>
    public bool AllowResize => window.ResizeMode is ResizeMode.CanResize or ResizeMode.CanResizeWithGrip;

    public object ShowDialog(IntPtr owner_handle)
    {
        if (owner_handle != IntPtr.Zero)
        {
            // Setting Owner through WindowInteropHelper attaches the window to a Win32 owner
            // handle, including a handle that is not a WPF window. The helper object itself is not
            // kept.
            new System.Windows.Interop.WindowInteropHelper(window) { Owner = owner_handle };
        }
        // These handlers are added on every call and never removed, so a second show of the same
        // adapter fires each callback twice. The callbacks are read only when the event fires, so
        // setting them after subscription still takes effect.
        window.Loaded += (_, _) => LoadCallback?.Invoke();
        window.Closed += (_, _) => CloseCallback?.Invoke();
        // WPF's ShowDialog returns a nullable bool, which is boxed into object here.
        return window.ShowDialog();
    }

    /// <summary>
    /// The handle is read at the moment of the call. Before the window has a Win32 handle,
    /// WindowInteropHelper.Handle gives IntPtr.Zero.
    /// </summary>
    public System.Windows.Forms.IWin32Window AsWin32Window() => new Win32Window(new System.Windows.Interop.WindowInteropHelper(window).Handle);

    public Action LoadCallback { get; set; }

    public Action CloseCallback { get; set; }

    /// <summary>
    /// Win32Window wraps a raw handle so that a WPF window can be passed wherever Windows Forms
    /// expects an IWin32Window owner.
    /// </summary>
    private sealed class Win32Window(IntPtr handle) : System.Windows.Forms.IWin32Window
    {
        public IntPtr Handle { get; } = handle;
    }
}

/// <summary>A Windows Forms form as a dialog.</summary>
internal sealed class FormDialogAdapter(System.Windows.Forms.Form form) : IDialog
{
    public Rect WindowRect
    {
        get => new(form.Left, form.Top, form.Width, form.Height);
        // Casting to int truncates fractional coordinates, so 10.7 becomes 10. All four values are
        // applied together through Bounds.
        set => form.Bounds = new System.Drawing.Rectangle((int)value.Left, (int)value.Top, (int)value.Width, (int)value.Height);
    }

    public WindowState WindowState
    {
        // Like the WPF adapter, this relies on the two state enums sharing numeric values.
        get => (WindowState)(int)form.WindowState;
        set => form.WindowState = (System.Windows.Forms.FormWindowState)(int)value;
    }

    public WindowStartupLocation StartupLocation
    {
        get => form.StartPosition switch
        {
            System.Windows.Forms.FormStartPosition.CenterParent => WindowStartupLocation.CenterOwner,
            System.Windows.Forms.FormStartPosition.CenterScreen => WindowStartupLocation.CenterScreen,
            _ => WindowStartupLocation.Manual,
        };
        // CenterParent stands for both CenterOwner and StaggeredParent, so StaggeredParent reads
        // back as CenterOwner.
        set => form.StartPosition = value switch
        {
            WindowStartupLocation.CenterOwner or WindowStartupLocation.StaggeredParent => System.Windows.Forms.FormStartPosition.CenterParent,
            WindowStartupLocation.CenterScreen => System.Windows.Forms.FormStartPosition.CenterScreen,
            _ => System.Windows.Forms.FormStartPosition.Manual,
        };
    }

    /// <summary>
    /// Only the two sizable border styles count as resizable. Fixed and None styles keep their own
    /// size.
    /// </summary>
    public bool AllowResize => form.FormBorderStyle is System.Windows.Forms.FormBorderStyle.Sizable or System.Windows.Forms.FormBorderStyle.SizableToolWindow;

    public object ShowDialog(IntPtr owner_handle)
    {
        // As in the WPF adapter, each call adds another pair of handlers.
        form.Load += (_, _) => LoadCallback?.Invoke();
        form.FormClosed += (_, _) => CloseCallback?.Invoke();
        // Control.FromHandle finds only Windows Forms controls in this process and gives null for
        // any other handle. The returned DialogResult is boxed as object.
        return owner_handle == IntPtr.Zero ? form.ShowDialog() : form.ShowDialog(System.Windows.Forms.Control.FromHandle(owner_handle));
    }

    /// <summary>
    /// A Form already implements IWin32Window, so the form itself is returned.
    /// </summary>
    public System.Windows.Forms.IWin32Window AsWin32Window() => form;

    public Action LoadCallback { get; set; }

    public Action CloseCallback { get; set; }
}
