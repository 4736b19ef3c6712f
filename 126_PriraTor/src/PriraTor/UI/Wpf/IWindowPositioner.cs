/*
 * Declares applying and remembering a window's position, plus a factory that creates positioners
 * from a native owner window handle.
 */
using System;
using System.Windows;

namespace PriraTor.UI.Wpf
{
    public interface IWindowPositioner
    {
        void ApplyPosition(Window window);

        void RememberPosition(Window window);
    }

    public interface IWindowPositionerFactory
    {
        IWindowPositioner Create(nint owner_window_handle);
    }
}
