/*
 * One data cell: its line, column number, header name and text value.
 */
namespace PriraTor.Connectors.CsvCreator.Common;

internal class CsvDataValue
{
    public int LineNo { get; set; }

    public int ColumnNo { get; set; }

    public string HeaderName { get; set; }

    public string Value { get; set; }
}
