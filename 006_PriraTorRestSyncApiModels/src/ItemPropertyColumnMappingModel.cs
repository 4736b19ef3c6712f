/*
 * Maps one item property to a table column, with a data type and constraints kept as free text.
 * JobModel keeps a list of these, and every setter goes through SetProperty.
 */
namespace PriraTor.RestSync.Api.Models;

public class ItemPropertyColumnMappingModel : ModelBase
{
    private string? _itemProperty;
    private string? _columnName;
    private string? _dataType;
    private string? _constraints;

    public string? ItemProperty
    {
        get => _itemProperty;
        set => SetProperty(ref _itemProperty, value);
    }

    public string? ColumnName
    {
        get => _columnName;
        set => SetProperty(ref _columnName, value);
    }

    /// <summary>
    /// Stored as given; nothing here checks it against any set of types.
    /// </summary>
    public string? DataType
    {
        get => _dataType;
        set => SetProperty(ref _dataType, value);
    }

    public string? Constraints
    {
        get => _constraints;
        set => SetProperty(ref _constraints, value);
    }
}
