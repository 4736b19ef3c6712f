using PriraTor.Configuration.Models;
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Desktop.Kfis.UI.Wpf.KfiIndexFileConditionEditor;

/// <summary>
/// The index file condition as the editor shows it: when the index file is written (always, only when, or unless the
/// input value compares with the comparison value), the comparison and the two values.
/// </summary>
internal class KfiIndexFileConditionViewModel : ObservableObject
{
    private KfiIndexFileConditionActionTypes _actionType;
    private KfiIndexFileConditionComparisonTypes _comparisonType;
    private string _inputValue = string.Empty;
    private string _comparisonValue = string.Empty;

    public IReadOnlyList<KfiIndexFileConditionActionTypes> ActionTypes { get; } =
        [KfiIndexFileConditionActionTypes.AlwaysOutput, KfiIndexFileConditionActionTypes.OutputWhen, KfiIndexFileConditionActionTypes.SkipWhen];

    public IReadOnlyList<KfiIndexFileConditionComparisonTypes> ComparisonTypes { get; } =
        [KfiIndexFileConditionComparisonTypes.Equals, KfiIndexFileConditionComparisonTypes.NotEquals, KfiIndexFileConditionComparisonTypes.StartsWith,
         KfiIndexFileConditionComparisonTypes.EndsWith, KfiIndexFileConditionComparisonTypes.Contains];

    public KfiIndexFileConditionActionTypes ActionType
    {
        get => _actionType;
        set
        {
            if (SetValueProperty(ref _actionType, value))
            {
                NotifyPropertyChanged(nameof(IsConditional));
            }
        }
    }

    /// <summary>The comparison is used only when output depends on it.</summary>
    public bool IsConditional => ActionType != KfiIndexFileConditionActionTypes.AlwaysOutput;

    public KfiIndexFileConditionComparisonTypes ComparisonType
    {
        get => _comparisonType;
        set => SetValueProperty(ref _comparisonType, value);
    }

    /// <summary>The value compared (typically a placeholder such as a field's value).</summary>
    public string InputValue
    {
        get => _inputValue;
        set => SetProperty(ref _inputValue, value);
    }

    public string ComparisonValue
    {
        get => _comparisonValue;
        set => SetProperty(ref _comparisonValue, value);
    }

    public IDelegateCommand OkCommand { get; set; } = null!;

    public IDelegateCommand CancelCommand { get; set; } = null!;
}
