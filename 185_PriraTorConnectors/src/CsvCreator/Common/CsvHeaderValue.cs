/*
 * One header cell: its line, column number and header name.
 */
namespace PriraTor.Connectors.CsvCreator.Common;

internal class CsvHeaderValue
{
    public int LineNo { get; set; }

    public int ColumnNo { get; set; }

    public string HeaderName { get; set; }
}
