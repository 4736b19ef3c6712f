/*
 * Writes one comma-joined CSV line and leaves the formatting of each value to a subclass.
 */
using System.IO;
using System.Linq;

namespace PriraTor.Connectors.CsvCreator.Common;

internal abstract class CsvWriter
{
    protected abstract string FormatValue(string value);

    internal void WriteLine(StreamWriter stream_writer, string[] raw_values)
    {
        var values = raw_values.Select(FormatValue);

        // No trailing comma is added, and an empty array writes an empty line.
        var line = string.Join(",", values);

        stream_writer.WriteLine(line);
    }
}
