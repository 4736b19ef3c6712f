/*
 * Window presenter base that can supply the native handle of its attached window.
 */
using System;
using System.Windows;
using System.Windows.Interop;

namespace PriraTor.UI.Wpf.Framework;

public abstract class PresenterWindowBaseDeprecated<TViewModel> : PresenterBaseDeprecated<TViewModel, Window>
    where TViewModel : ObservableObject
{
    protected nint GetViewHandle()
    {
        if (View == null)
        {
            throw new InvalidOperationException("No view attached.");
        }

        WindowInteropHelper helper = new(View);

        // EnsureHandle creates the native window handle if the window has not yet been shown.
        return helper.EnsureHandle();
    }
}
