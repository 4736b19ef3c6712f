/*
 * Bindable state for one button on the job buttons menu: its number, caption, colour, enabled flag
 * and focus flag. The click command is assigned by the owner after construction.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.JobButtons.UI.Wpf.JobButtons;

internal class JobButtonsMenuButtonViewModel : ObservableObject
{
    /// <summary>
    /// Backs the Number property, so the number shown and passed on when clicked is held here.
    /// </summary>
    private int _pageNumber;
    private string _text = string.Empty;
    private string _colour = string.Empty;
    private bool _enabled;
    private bool _isFocused;

    public int Number
    {
        get { return _pageNumber; }
        set { SetValueProperty(ref _pageNumber, value); }
    }

    public string Text
    {
        get
        {
            return _text;
        }
        set
        {
            SetProperty(ref _text, value);
        }
    }

    public string Colour
    {
        get
        {
            return _colour;
        }
        set
        {
            SetProperty(ref _colour, value);
        }
    }

    public bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            SetValueProperty(ref _enabled, value);
        }
    }

    public bool IsFocused
    {
        get
        {
            return _isFocused;
        }
        set
        {
            SetValueProperty(ref _isFocused, value);
        }
    }

    /// <summary>
    /// Null until the owner assigns it. It is settable, so each button can get its own command.
    /// </summary>
    public IDelegateCommand Click { get; set; }
}
