using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Shared.UI.Wpf.CustomMessageBox;

/// <summary>
/// Button to display on the custom message box
/// </summary>
internal class CustomMessageBoxButton
{
    public required string Text { get; init; }

    public required string Tooltip { get; init; }

    public required bool Enabled { get; init; }
}

/// <summary>
///     Button to display on the custom message box
/// </summary>
/// <typeparam name="T">
///     Object type of the custom value to be returned upon the button clicked
/// </typeparam>
internal class CustomMessageBoxButton<T> : CustomMessageBoxButton
{
    /// <summary>
    /// The constructor sets every required member, which lets callers write new
    /// CustomMessageBoxButton&lt;T&gt;(...) with no object initializer.
    /// </summary>
    [SetsRequiredMembers]
    public CustomMessageBoxButton(
        string text,
        T value,
        string tooltip = "",
        bool enabled = true)
    {
        Text = text;
        Value = value;
        Tooltip = tooltip;
        Enabled = enabled;
    }

    /// <summary>
    /// Custom value associated with this button
    /// </summary>
    public required T Value { get; set; }
}

/// <summary>
///     UI binding for a single button.
/// </summary>
internal sealed class CustomMessageBoxButtonViewModel
{
    /// <summary>
    /// Tells the compiler that Tooltip is not null whenever this returns true.
    /// </summary>
    [MemberNotNullWhen(true, nameof(Tooltip))]
    public bool HasTooltip
    {
        get => !string.IsNullOrWhiteSpace(Tooltip);
    }

    public required string Text { get; init; }

    public required string Tooltip { get; init; }

    public required bool Enabled { get; init; }

    public required bool Visible { get; init; }

    public required bool IsDefault { get; init; }

    public required bool IsCancel { get; init; }

    public required IDelegateCommand Click { get; init; }
}

/// <summary>
/// Options to customise the display of the custom presenter window.
/// </summary>
internal sealed class CustomMessageBoxOptions
{
    /// <summary>
    ///     The title to display on the window.
    /// </summary>
    public required string Title { get; init; }

    /// <summary>
    ///     The icon to display.
    /// </summary>
    public required CustomMessageBoxIcons Icon { get; init; }

    /// <summary>
    /// The message to display in the window.
    /// </summary>
    public required string Message { get; init; }

    /// <summary>
    ///     Buttons to display for user input.
    /// </summary>
    public CustomMessageBoxButton[] Buttons { get; set; }

    /// <summary>
    ///     Index of button to highlight as default.
    /// </summary>
    public int DefaultButton { get; set; }

    /// <summary>
    ///     Index of button for escape handling.
    /// </summary>
    public int CancelButton { get; set; }
}

/// <summary>
///     Handles user interaction with the message box.
/// </summary>
internal sealed class CustomMessageBoxPresenter : PresenterWindow<CustomMessageBoxViewModel, CustomMessageBoxView>
{
    private readonly CustomMessageBoxOptions _options;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    /// <summary>
    /// Message box with caller-defined buttons. ButtonClicked holds the index of the button used to
    /// close it.
    /// </summary>
    public CustomMessageBoxPresenter(
        CustomMessageBoxOptions options,
        IWindowPositioner window_positioner,
        Microsoft.Extensions.Logging.ILogger logger)
        : base(window_positioner)
    {
        _options = options;
        _logger = logger;
        // The starting value is the cancel index, so closing the window without a button reports
        // cancel. A negative CancelButton is kept as is, so no real button is reported.
        ButtonClicked = _options.CancelButton;
    }

    /// <summary>
    /// The button the user clicked to close the window.
    /// </summary>
    public int ButtonClicked { get; private set; }

    protected override void OnAttachViewEvents()
    {
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    protected override void OnInitialise()
    {
        ViewModel = new CustomMessageBoxViewModel
        {
            Title = _options.Title,
            Icon = _options.Icon,
            Message = _options.Message,
            Buttons = [.. _options.Buttons.Select(ConvertToButtonViewModel)],
            RestrictWidth = !_options.Message.Contains('\n'),
        };
    }

    /// <summary>
    /// The index comes from Select's index overload and matches the button's position in
    /// Options.Buttons, so the Default and Cancel indexes apply to that order.
    /// </summary>
    private CustomMessageBoxButtonViewModel ConvertToButtonViewModel(CustomMessageBoxButton button, int index)
    {
        return new CustomMessageBoxButtonViewModel
        {
            Enabled = button.Enabled,
            IsCancel = index == _options.CancelButton,
            IsDefault = index == _options.DefaultButton,
            Text = button.Text,
            Tooltip = button.Tooltip,
            Visible = !string.IsNullOrEmpty(button.Text),
            Click = new DelegateCommand(() =>
            {
                // The index is recorded before DialogResult, because setting DialogResult closes
                // the window.
                ButtonClicked = index;
                View.DialogResult = true;
            }),
        };
    }

    private void Ok()
    {
        ButtonClicked = _options.DefaultButton;
        View.DialogResult = true;
    }

    private void Cancel()
    {
        ButtonClicked = _options.CancelButton;
        View.DialogResult = false;
    }
}
