/*
 * Writes values as given and escapes nothing; null becomes an empty field.
 */
namespace PriraTor.Connectors.CsvCreator.Common;

internal sealed class UnquotedCsvWriter : CsvWriter
{
    protected override string FormatValue(string value)
    {
        return value ?? "";
    }
}
