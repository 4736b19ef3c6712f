/*
 * Shared base check for ValueEquals: two formats match only when both data type and validation
 * regex are equal.
 */
namespace PriraTor.Configuration.Models;

internal class CellFormatCoreComparer
{
    public static bool ValuesAreEqual(ICellFormat a, ICellFormat b)
    {
        return a.DataType == b.DataType
            && a.ValidationRegex == b.ValidationRegex;
    }
}
