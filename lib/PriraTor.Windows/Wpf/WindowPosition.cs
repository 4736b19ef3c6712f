using System.Windows;

namespace PriraTor.Windows.Wpf;

/// <summary>A window's state and bounds, as saved and restored by an <see cref="IWindowPositionStore"/>.</summary>
public class WindowPosition
{
    public WindowState State { get; set; } = WindowState.Normal;

    /// <summary>Empty when no bounds were saved.</summary>
    public Rect Bounds { get; set; } = Rect.Empty;
}

/// <summary>Loads and saves one window's position.</summary>
public interface IWindowPositionStore
{
    WindowPosition Load(WindowState default_window_state, Rect default_bounds, bool allow_resize);

    void Save(WindowPosition position, bool allow_resize);
}
