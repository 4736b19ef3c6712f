/*
 * Creates an IWindowPositioner for the window given by a native handle.
 */
namespace PriraTor.UI.Wpf;

public interface IWindowPositionerFactory
{
    IWindowPositioner Create(nint owner_window_handle);
}
