/*
 * Window presenter that initialises on first show, applies the positioner's placement before
 * showing, and after a modal dialog closes hands its position back to the positioner.
 */
using PriraTor.UI.Wpf.Framework;
using System;
using System.Windows;
using System.Windows.Interop;

namespace PriraTor.UI.Wpf;

public abstract class PresenterWindow<TViewModel, TView> : PresenterBase<TViewModel, TView>
    where TViewModel : ObservableObject
    where TView : Window, new()
{
    private readonly IWindowPositioner _windowPositioner;

    protected PresenterWindow(IWindowPositioner window_positioner)
    {
        _windowPositioner = window_positioner ?? throw new ArgumentNullException(nameof(window_positioner));
    }

    /// <summary>
    /// EnsureHandle creates the native handle even before the window is shown.
    /// </summary>
    protected nint GetViewHandle()
    {
        if (View == null)
        {
            throw new InvalidOperationException("No view attached.");
        }

        WindowInteropHelper helper = new(View);

        return helper.EnsureHandle();
    }

    /// <summary>
    /// Modeless display; the position is not saved here, so subclasses call RememberPosition
    /// themselves.
    /// </summary>
    public void Show()
    {
        Initialise();

        _windowPositioner.ApplyPosition(View);

        View.Show();
    }

    public bool? ShowDialog()
    {
        Initialise();

        _windowPositioner.ApplyPosition(View);

        // Blocks until the dialog closes, so the position saved next is the one at closing.
        bool? result = View.ShowDialog();

        RememberPosition();

        return result;
    }
     
    /// <summary>
    /// Passes the attached view to the positioner, which decides whether and where to save it.
    /// </summary>
    protected void RememberPosition()
    {
        _windowPositioner.RememberPosition(View);
    }
}
