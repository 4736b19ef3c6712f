/*
 * Wraps a WinForms window as an IWrappedWindowReference, exposing the window as Value and its
 * handle, or zero when the window is null.
 */
using System;
using System.Windows.Forms;
using PriraTor.Core.Common;

namespace PriraTor.Desktop.Common
{
    internal record WrappedWindowReference(IWin32Window window) : IWrappedWindowReference
    {
        private readonly IWin32Window Window = window;
        public IntPtr Handle => Window?.Handle ?? IntPtr.Zero;
        public object? Value => Window;
    }
}
