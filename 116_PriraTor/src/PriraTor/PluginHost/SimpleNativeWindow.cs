/*
 * Wraps a raw window handle in an IWin32Window, the type Windows Forms accepts as a dialog owner.
 */
using System;
using System.Windows.Forms;

namespace PriraTor.PluginHost
{
    internal sealed class SimpleNativeWindow : IWin32Window
    {
        public SimpleNativeWindow(IntPtr handle)
        {
            this.Handle= handle;
        }
        public IntPtr Handle { get; private set; }
    }
}
