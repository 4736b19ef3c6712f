namespace PriraTor.Connectors.DocuWare.Library.Models;

/// <summary>
/// A value stored into a cabinet field: a single value or a table.
/// </summary>
internal interface ICabinetFieldValue
{
    string FieldName { get; }
}

internal class CabinetPrimitiveFieldValue : ICabinetFieldValue
{
    public string FieldName { get; set; } = "";
    public object? FieldValue { get; set; }
    public CabinetFieldTypes Type { get; set; }
}

internal class CabinetTableFieldValue : ICabinetFieldValue
{
    public string FieldName { get; set; } = "";
    public IList<CabinetTableRowValue> Rows { get; set; } = [];
}

internal class CabinetTableRowValue
{
    public IList<CabinetPrimitiveFieldValue> Columns { get; set; } = [];
}
