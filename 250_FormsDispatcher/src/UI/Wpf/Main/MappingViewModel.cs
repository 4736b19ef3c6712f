/*
 * Holds one mapping row as bindable state: the chosen source, a static value, the target field, an
 * input mapping and a CanDelete flag. Reference-typed values go through SetProperty and the bool
 * through SetValueProperty.
 */
namespace Forms_Dispatcher.UI.Wpf.Main;

using CsvHelper;
using Forms_Dispatcher.UI.Wpf.Framework;
using Serilog;

internal class MappingViewModel : ObservableObject
{
    private MappingSourceModel _selectedSource;
    private string _staticValue;
    private string _targetField;
    private string _inputMapping;
    private bool _canDelete;

    public MappingSourceModel SelectedSource
    {
        get => _selectedSource;
        set => SetProperty(ref _selectedSource, value);
    }

    public string StaticValue
    {
        get => _staticValue;
        set => SetProperty(ref _staticValue, value);
    }

    public string TargetField
    {
        get => _targetField;
        set => SetProperty(ref _targetField, value);
    }

    public string InputMapping
    {
        get => _inputMapping;
        set => SetProperty(ref _inputMapping, value);
    }

    public bool CanDelete
    {
        get => _canDelete;
        set => SetValueProperty(ref _canDelete, value);
    }

    /// <summary>
    /// Settable with no behaviour in this class, so deleting works only through whatever command is
    /// assigned here.
    /// </summary>
    public IDelegateCommand Delete { get; set; }
}
