using System.Windows;
using System.Windows.Interop;

namespace PriraTor.Windows.Wpf;

/// <summary>Gives a WPF window's native handle and sets a native owner on it.</summary>
public class WindowHelper
{
    private readonly WindowInteropHelper _interop;

    public WindowHelper(Window window)
    {
        _interop = new WindowInteropHelper(window);
    }

    public IntPtr GetWindowHandle() => _interop.EnsureHandle();

    public void SetOwner(IntPtr owner_handle) => _interop.Owner = owner_handle;
}
