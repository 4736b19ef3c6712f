using System.Windows;

namespace PriraTor.UI.Wpf;

/// <summary>
///     Describes a unified window position persistence mechanism
/// </summary>
/// <remarks>
///     Note CLR types are used for any X &amp; Y coordinates of the interface since WPF is DIP
///     and Windows expects actual pixels, e.g.
///     SystemParameters.PrimaryScreenWidth is the DIP width of the screen
///     System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width is the actual PPI
///     dependant actual width and will differ from above
/// </remarks>
public interface IWindowPositioner
{
    /// <summary>
    ///     Applies the position geometry to the provided <see cref="Window" />
    /// </summary>
    /// <param name="window">The window</param>
    void ApplyPosition(Window window);

    /// <summary>
    ///     Prepares the window positioner for position persistence
    ///     <see cref="ApplyPosition" /> <see cref="RememberPosition" />
    /// </summary>
    /// <param name="window">The window to link</param>
    void RememberPosition(Window window);
}

/// <summary>
///     Describes a creational pattern for the <see cref="IWindowPositioner" /> component
/// </summary>
public interface IWindowPositionerFactory
{
    /// <summary>
    ///     Creates a window positioner for the provided window
    /// </summary>
    /// <param name="owner_window_handle">The owner window</param>
    /// <returns>An instance of an <see cref="IWindowPositioner" /></returns>
    IWindowPositioner Create(IntPtr owner_window_handle);
}
