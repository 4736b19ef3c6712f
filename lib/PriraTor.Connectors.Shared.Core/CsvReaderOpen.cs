using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Shared.Core.Csv
{
    /// <summary>
    /// CsvReader.Open in the form the Xero connector's basic invoice upload (138) calls it: a header row, field
    /// trimming (blank lines skipped and quotes removed) and case-insensitive columns (not kept: the reader's column
    /// lookups are its own).
    /// </summary>
    internal partial class CsvReader
    {
        public static CsvReader Open(string file_path, bool hasHeaderRow, bool trimFields, bool? caseInsensitive, ILogger logger) =>
            Open(file_path, has_header_row: hasHeaderRow, ignore_blank_lines: trimFields, remove_quotes: trimFields, logger: logger);
    }
}
