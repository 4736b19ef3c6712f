namespace PriraTor.Connectors.DocuWare.Library.Models;

/// <summary>
/// The value types of a cabinet field.
/// </summary>
internal enum CabinetFieldTypes
{
    String,
    Numeric,
    DateTime,
    Table
}

[Flags]
internal enum CabinetFieldFlags
{
    None = 0,
    AllInList = 1,
    NotEmpty = 2,
    DocName = 4
}

[Flags]
internal enum CabinetFieldRights
{
    None = 0,
    Read = 1,
    Create = 2,
    Modify = 4
}

/// <summary>
/// A file cabinet (or dialog) field as the connector lists it.
/// </summary>
internal record FileCabinetField
{
    public string Name { get; init; } = "";
    public string DatabaseName { get; init; } = "";
    public int Length { get; init; }
    public int DecimalPlaces { get; init; }
    public CabinetFieldRights FieldRights { get; init; }
    public CabinetFieldTypes FieldType { get; init; }
    public CabinetFieldFlags FieldFlags { get; init; }
    public FileCabinetField[]? TableColumns { get; init; }
}
