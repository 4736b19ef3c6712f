/*
 * Wraps one search field configuration for binding: the field path, label and type are fixed, and
 * only Value changes as the user types.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.AuthorityAltitude.UI.WPF.AdvancedSearch;

internal sealed class SearchFieldViewModel
    : ObservableObject
{
    private string? _value;

    public SearchFieldViewModel(SearchFieldConfiguration configuration)
    {
        Field = configuration!.Field;
        DisplayName = configuration.DisplayName;
        DataType = configuration.DataType;
    }

    public string Field { get; }

    public string DisplayName { get; }

    public FieldDataTypes DataType { get; }

    public string? Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }
}
