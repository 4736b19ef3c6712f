/*
 * Gets a Windows Forms owner for a presenter's WPF view so that WinForms dialogs can be parented
 * to the window hosting that view.
 */
using System.Windows;
using System.Windows.Interop;
using PriraTor.UI.Wpf.Framework;
using PriraTor.Windows;

namespace PriraTor.Desktop.UI.Wpf.Extensions;

internal static class PresenterExtensions
{
    public static System.Windows.Forms.IWin32Window GetOwnerWindow<TViewModel, TView>(this PresenterBaseDeprecated<TViewModel, TView> presenter)
        where TViewModel : ObservableObject
        where TView : FrameworkElement
    {
        if (presenter.View != null)
        {
            Window? window = Window.GetWindow(presenter.View);
            if (window != null)
            {
                // EnsureHandle creates the native handle if the window has not been shown yet, so
                // there is always a handle to wrap.
                return SimpleNativeWindow.FromHandleOrNull(new WindowInteropHelper(window).EnsureHandle())!;
            }
        }
        // Reached when the view is null or is not yet inside a Window.
        return SimpleNativeWindow.UnsureOwner();
    }
}
