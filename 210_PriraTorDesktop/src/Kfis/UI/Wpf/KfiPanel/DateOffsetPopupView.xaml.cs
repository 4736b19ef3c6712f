/*
 * Code-behind for the day-offset popup window. A static helper creates the window and its
 * presenter, places the window directly under a given control, shows it modally and packages the
 * outcome.
 */
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using Point = System.Windows.Point;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

/// <summary>
/// Interaction logic for DateOffsetPopupView.xaml
/// </summary>
internal partial class DateOffsetPopupView : Window, IComponentConnector
{
    public DateOffsetPopupView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The target control must be displayed in a window, because its presentation source and its
    /// owner window are read. OffsetDays is read from the presenter after the dialog closes, so it
    /// is 0 unless OK was accepted.
    /// </summary>
    internal static DateOffsetPopupResult ShowAndPositionDialogBelowControl(Double input_font_size, Double label_font_size, FrameworkElement target_control)
    {
        DateOffsetPopupView view = new DateOffsetPopupView();

        DateOffsetPopupPresenter presenter = new DateOffsetPopupPresenter(input_font_size, label_font_size);
        presenter.AttachView(view);

        var _owner = Window.GetWindow(target_control);
        // Screen position of the control's top-left corner, used to place the window in screen
        // coordinates, converted from physical pixels to device-independent units.
        var _targetControlBounds = PresentationSource.FromVisual(target_control).CompositionTarget.TransformFromDevice.Transform(target_control.PointToScreen(new Point(0, 0)));

        view.Owner = _owner;
        view.WindowStartupLocation = WindowStartupLocation.Manual;
        view.Left = _targetControlBounds.X;
        // Example: a control whose top-left corner is at (200, 400) DIPs with an ActualHeight of
        // 24 opens the popup at Left 200, Top 424.
        view.Top = _targetControlBounds.Y + target_control.ActualHeight;

        bool? _dialog_result = view.ShowDialog();

        return new DateOffsetPopupResult
        {
            DialogResult = _dialog_result,
            OffsetDays = presenter.OffsetDays
        };
    }
}
