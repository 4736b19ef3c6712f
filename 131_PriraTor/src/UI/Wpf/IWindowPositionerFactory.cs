/*
 * Creates a window positioner bound to the owner window handle passed in, for applying and saving
 * window positions.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using PriraTor.Connectors.Sdk.Client;
using System.Windows;
using Size = PriraTor.Connectors.Sdk.Client.Size;
using Rectangle = System.Drawing.Rectangle;

namespace PriraTor.UI.Wpf
{
    public interface IWindowPositionerFactory
    {
        IWindowPositioner Create(IntPtr owner_window_handle);
    }
}
