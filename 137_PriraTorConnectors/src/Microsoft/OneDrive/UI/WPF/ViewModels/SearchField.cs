using PriraTor.Connectors.Microsoft.OneDrive.Common.Search;

namespace PriraTor.Connectors.Microsoft.OneDrive.UI.WPF.ViewModels;

/// <summary>
/// One searchable field of the search window: Name is the key used in the query, Caption the text shown.
/// </summary>
internal class SearchField
{
    public SearchField(string name, string caption, FieldDataTypes type)
    {
        Name = name;
        Caption = caption;
        DataType = type;
    }

    public string Caption { get; }

    public string Name { get; }

    public FieldDataTypes DataType { get; }
}
