/*
 * Describes a cell format named "Any" with an empty validation pattern and a false numeric flag,
 * whose value comparison is handed to CellFormatCoreComparer.
 */
namespace PriraTor.Configuration.Models;


public class AnyCellFormat : ICellFormat
{
    public AnyCellFormat() { }

    public static AnyCellFormat SharedInstance { get; } = new AnyCellFormat();

    public static string DataTypeName => "Any";

    /// <summary>
    /// Never assigned, so it always holds the default value of CellFormatTypes.
    /// </summary>
    public CellFormatTypes DataType { get; }

    public bool IsNumeric { get; }

    public string Name { get; } = DataTypeName;

    public string ValidationRegex { get; } = string.Empty;

    public bool ValueEquals(ICellFormat cell_format)
    {
        return CellFormatCoreComparer.ValuesAreEqual(this, cell_format);
    }
}
