/*
 * Describes a cell format's name, data type, numeric flag and validation pattern, and compares two
 * formats by value.
 */
namespace PriraTor.Configuration.Models
{
    public interface ICellFormat
    {
        string Name { get; }

        CellFormatTypes DataType { get; }

        bool IsNumeric { get; }

        string ValidationRegex { get; }

        bool ValueEquals(ICellFormat cell_format);
    }
}
