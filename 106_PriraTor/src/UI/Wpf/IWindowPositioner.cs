/*
 * A factory makes a positioner for each owner handle, and the positioner applies and remembers
 * window positions.
 */
using System.Windows;

namespace PriraTor.UI.Wpf
{
    public interface IWindowPositionerFactory
    {
        IWindowPositioner Create(System.IntPtr owner_window_handle);
    }

    public interface IWindowPositioner
    {
        void ApplyPosition(Window window);
        void RememberPosition(Window window);
    }
}
