/*
 * Compares two cell formats by delegating to the first one's ValueEquals.
 */
namespace PriraTor.Configuration.Models;

public class CellFormatComparer
{
    public static bool ValuesAreEqual(ICellFormat a, ICellFormat b) => a.ValueEquals(b);
}
