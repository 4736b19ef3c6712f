/*
 * Applies and remembers window positions, using positioners created for a given owner window
 * handle.
 */
using System.Windows;

namespace PriraTor.UI.Wpf;

public interface IWindowPositioner
{
    void ApplyPosition(Window window);
    void RememberPosition(Window window);
}

public interface IWindowPositionerFactory
{
    IWindowPositioner Create(nint owner_window_handle);
}
