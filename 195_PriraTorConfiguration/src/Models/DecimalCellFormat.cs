/*
 * Cell format for decimal numbers, validated by one regex shared by every instance.
 */
namespace PriraTor.Configuration.Models;

public class DecimalCellFormat : ICellFormat
{
    /// <summary>
    /// Accepts "1,234.5" (comma thousands, dot decimal) or "1.234,5" (dot thousands, comma
    /// decimal); a plain "-1234" matches both alternatives.
    /// </summary>
    private static readonly string _validationRegex =
        @"^[+-]?\d+(,\d\d\d)*(\.\d+)?$|^[+-]?\d+(\.\d\d\d)*(,\d+)?$";

    public static string DataTypeName { get; } = "Decimal";
    public static DecimalCellFormat SharedInstance { get; } = new();
    public string Name { get; } = DataTypeName;
    public CellFormatTypes DataType { get; } = CellFormatTypes.DecimalFormat;

    public bool IsNumeric { get; } = true;

    public string ValidationRegex { get; } = _validationRegex;

    public bool ValueEquals(ICellFormat cell_format) => CellFormatCoreComparer.ValuesAreEqual(this, cell_format);
}
