using System.Windows;

namespace PriraTor.UI.Wpf;

/// <summary>
/// Manages the setting and restoring of a window position
/// </summary>
public interface IWindowPositioner
{
    /// <summary>
    /// Repositions the specified window according to the required startup position
    /// </summary>
    /// <param name="window">The window to reposition</param>
    void ApplyPosition (Window window);

    /// <summary>
    /// Stores the specified window's screen position such that it can be later restored
    /// </summary>
    /// <param name="window">The window position store</param>
    void RememberPosition (Window window);
}
