/*
 * Holds the bindable state of the custom message box: title, icon, message text, the button view
 * models and a width flag. Each setter raises a change notification.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox;

internal sealed class CustomMessageBoxViewModel : ObservableObject
{
    private string _title;
    private CustomMessageBoxIcons _icon;
    private string _message;
    private CustomMessageBoxButtonViewModel[] _buttons;
    private bool _restrictWidth;

    public string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public CustomMessageBoxIcons Icon
    {
        get => _icon;
        set => this.SetValueProperty(ref _icon, value);
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public CustomMessageBoxButtonViewModel[] Buttons
    {
        get => _buttons;
        set => this.SetProperty(ref _buttons, value);
    }

    /// <summary>
    /// The presenter sets this to true only when Message contains no line feed.
    /// </summary>
    public bool RestrictWidth
    {
        get => _restrictWidth;
        set => this.SetValueProperty(ref _restrictWidth, value);
    }
}
