/*
 * View model for the input box. All five members are required, so the presenter must set them in
 * its initializer. The text properties raise change notifications, and InputText is read back by
 * the presenter when the user confirms.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Shared.UI.Wpf.InputBox;

internal sealed class InputBoxViewModel : ObservableObject
{
    private string _title;
    private string _prompt;
    private string _inputText;

    public required string Title
    {
        get => _title;
        set => SetProperty(ref _title, value);
    }

    public required string Prompt
    {
        get => _prompt;
        set => SetProperty(ref _prompt, value);
    }

    public required string InputText
    {
        get => _inputText;
        set => SetProperty(ref _inputText, value);
    }

    public required IDelegateCommand Ok
    {
        get;
        init;
    }

    public required IDelegateCommand Cancel
    {
        get;
        init;
    }
}
