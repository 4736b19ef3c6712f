/*
 * Drives a small modal prompt for a signed whole-number day offset. The constructor builds the
 * view model, copies the two font sizes in and wires three commands: keystroke filtering, OK and
 * Cancel. OK can run only while InputText parses as an integer. Accepting stores the parsed value
 * in OffsetDays and then closes the dialog with a true result, while Cancel closes it with false.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class DateOffsetPopupPresenter : PresenterWindowBaseDeprecated<DateOffsetPopupViewModel>
{
    /// <summary>
    /// Set only when OK succeeds, so after a cancelled dialog it is still 0.
    /// </summary>
    public int OffsetDays { get; private set; }

    public DateOffsetPopupPresenter(double input_font_size, double label_font_size)
    {
        ViewModel = new DateOffsetPopupViewModel();
        ViewModel.FontSize = input_font_size;
        ViewModel.LabelFontSize = label_font_size;

        ViewModel.PreviewTextInputCommand = new DelegateCommand<System.Windows.Input.TextCompositionEventArgs>(OnPreviewTextInput);
        ViewModel.OkCommand = this.Register(new DelegateCommand(OnAccept, IsOffsetValid), nameof(ViewModel.InputText));
        ViewModel.CancelCommand = new DelegateCommand(OnCancel);

        AttachViewModelEvents();
    }

    private void OnPreviewTextInput(TextCompositionEventArgs e)
    {
        if (!string.IsNullOrEmpty(e.Text))
        {
            // Check if the input contains any non-numeric characters
            // If it does, mark the event as handled to prevent the input from being processed by the TextBox
            if (e.Text.Any(c => !Char.IsDigit(c) && c != '-' && c != '+'))
            {
                // The whole typed chunk is rejected if any character is not a digit, '-' or '+'.
                // Where the sign sits is only checked at parse time, so "5-" can be typed but does
                // not parse.
                e.Handled = true;
            }
        }
    }

    private bool TryParseOffsetAmount(out int amount)
    {
        return int.TryParse(ViewModel.InputText ?? string.Empty, System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.CurrentCulture, out amount);
    }

    private bool IsOffsetValid()
    {
        int amount;
        return TryParseOffsetAmount(out amount);
    }

    private void OnAccept()
    {
        int amount;
        if (TryParseOffsetAmount(out amount))
        {
            OffsetDays = amount;

            View.DialogResult = true;
        }
    }

    private void OnCancel()
    {
        View.DialogResult = false;
    }

}
