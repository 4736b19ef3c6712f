/*
 * Drives a modal dialog that asks the user for one line of text. The view model starts with the
 * default text from the options. Once the window has rendered, the text box receives focus with
 * its contents selected. Ok copies the typed text into InputText and Cancel sets it to null, so a
 * caller can tell a cancel apart from an empty answer.
 */
using System.Windows;
using System.Windows.Controls;

using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Shared.UI.Wpf.InputBox;

internal sealed class InputBoxPresenter : PresenterWindow<InputBoxViewModel, InputBoxView>
{
    private readonly InputBoxOptions _options;

    public InputBoxPresenter(InputBoxOptions options, IWindowPositioner window_positioner)
        : base(window_positioner)
    {
        _options = options;
    }

    protected override void OnAttachViewEvents()
    {
        View.ContentRendered += OnContentRendered;
    }

    private void OnContentRendered(object? sender, EventArgs e)
    {
        // Selecting all after focusing lets the user replace the default text by typing straight
        // away.
        View.InputTextBox.Focus();
        View.InputTextBox.SelectAll();
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    protected override void OnInitialise()
    {
        ViewModel = new InputBoxViewModel
        {
            Title = _options.Title,
            Prompt = _options.Prompt,
            InputText = _options.DefaultInputText,
            Ok = new DelegateCommand(Ok),
            Cancel = new DelegateCommand(Cancel),
        };
    }

    /// <summary>
    /// Null until Ok runs, and null after Cancel.
    /// </summary>
    public string? InputText { get; private set; }

    private void Ok()
    {
        View.DialogResult = true;
        InputText = ViewModel.InputText;
    }

    private void Cancel()
    {
        View.DialogResult = false;
        InputText = null;
    }
}
