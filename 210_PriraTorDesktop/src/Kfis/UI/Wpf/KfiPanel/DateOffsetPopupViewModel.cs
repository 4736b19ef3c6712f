/*
 * Bindable state for the day-offset popup: two font sizes, the typed text and the three commands
 * that the presenter assigns.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiPanel;

internal class DateOffsetPopupViewModel : ObservableObject
{
    #region Properties
    private double _fontSize;
    public double FontSize
    {
        get { return _fontSize; }
        set { SetValueProperty(ref _fontSize, value); }
    }

    private double _labelFontSize;
    public double LabelFontSize
    {
        get { return _labelFontSize; }
        set { SetValueProperty(ref _labelFontSize, value); }
    }

    /// <summary>
    /// Starts empty rather than null, so OK begins disabled because an empty string does not parse.
    /// </summary>
    private string _inputText = string.Empty;
    public string InputText
    {
        get { return _inputText; }
        set { SetProperty(ref _inputText, value); }
    }


    public IDelegateCommand PreviewTextInputCommand { get; set; }
    public IDelegateCommand OkCommand { get; set; }
    public IDelegateCommand CancelCommand { get; set; }

    #endregion Properties
}
