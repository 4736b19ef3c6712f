/*
 * Presenter for a modal WPF dialog that edits a KfiIndexFileConditionConfiguration. OnInitialise
 * copies the condition's four values into a new view model, nulls as empty strings, and wires OK
 * and Cancel. Only Accept writes the view model back and closes with true; Cancel closes with
 * false and leaves the condition untouched.
 */
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiIndexFileConditionEditor;

/// <summary>
/// Edits a KFI index file's output condition. The condition given is changed only on OK (ShowDialog true); the KFI
/// form passes a copy and keeps it only then.
/// </summary>
internal class KfiIndexFileConditionPresenter : PresenterWindow<KfiIndexFileConditionViewModel, KfiIndexFileConditionView>
{
    private readonly KfiIndexFileConditionConfiguration _condition;
    private readonly ILogger _logger;

    public KfiIndexFileConditionPresenter(IWindowPositioner window_positioner, KfiIndexFileConditionConfiguration condition, ILogger logger)
        : base(window_positioner)
    {
        // A null condition fails here, at construction, rather than later in OnInitialise or
        // Accept.
        _condition = condition ?? throw new ArgumentNullException(nameof(condition));
        _logger = logger;
    }

    protected override void OnInitialise()
    {
        ViewModel = new KfiIndexFileConditionViewModel
        {
            ActionType = _condition.ActionType,
            ComparisonType = _condition.ComparisonType,
            InputValue = _condition.InputValue ?? string.Empty,
            ComparisonValue = _condition.ComparisonValue ?? string.Empty,
        };
        ViewModel.OkCommand = new DelegateCommand(Accept);
        // Cancel only sets DialogResult to false, which closes the window without copying anything
        // back.
        ViewModel.CancelCommand = new DelegateCommand(() => View.DialogResult = false);
    }

    protected override void OnAttachViewEvents()
    {
    }

    protected override void OnAttachViewModelEvents()
    {
    }

    private void Accept()
    {
        // Strings are stored as the view model holds them, so a null value that was loaded comes
        // back as an empty string after OK.
        _condition.ActionType = ViewModel.ActionType;
        _condition.ComparisonType = ViewModel.ComparisonType;
        _condition.InputValue = ViewModel.InputValue;
        _condition.ComparisonValue = ViewModel.ComparisonValue;
        _logger.LogInformation("Index file condition set to {action} ({comparison})", _condition.ActionType, _condition.ComparisonType);
        View.DialogResult = true;
    }
}
