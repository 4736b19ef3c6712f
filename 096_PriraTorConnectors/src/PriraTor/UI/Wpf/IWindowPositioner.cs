/*
 * Positions a WPF window or remembers its position; the factory takes an owner handle.
 */
using System;
using System.Windows;

namespace PriraTor.UI.Wpf;

public interface IWindowPositioner
{
    void ApplyPosition(Window window);

    void RememberPosition(Window window);
}

public interface IWindowPositionerFactory
{
    IWindowPositioner Create(IntPtr owner_window_handle);
}
