using System;

namespace PriraTor.Configuration.Models;

/// <summary>
/// This class is used in conjunction with an IndexField to determine what type of data filed expects and if that data
/// should be validated.
/// </summary>
public class CustomCellFormat : ICellFormat
{
    public static string DataTypeName { get; } = "Custom";
    public string Name { get; } = DataTypeName;
    public CellFormatTypes DataType { get; } = CellFormatTypes.CustomFormat;

    /// <summary>
    /// A null regex throws. An empty regex is stored as it is.
    /// </summary>
    public CustomCellFormat(string validation_regex)
    {
        ValidationRegex = validation_regex ?? throw new ArgumentNullException(nameof(validation_regex));
    }

    /// <summary>
    /// This is never set, so a custom format is always treated as non-numeric.
    /// </summary>
    public bool IsNumeric { get; }

    public string ValidationRegex { get; }
    public bool ValueEquals(ICellFormat cell_format) => CellFormatCoreComparer.ValuesAreEqual(this, cell_format);
}
