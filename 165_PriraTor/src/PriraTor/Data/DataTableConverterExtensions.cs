using System.Collections.Generic;
using System.Data;
using PriraTor.Xml;

namespace PriraTor.Data
{
    /// <summary>
    /// The extension form of the table converters, as Core's audit reports call them.
    /// </summary>
    public static class DataTableConverterExtensions
    {
        public static IEnumerable<string> AsText(this DataTable table, bool include_headings, string? no_records_text) =>
            DataTableTextConverter.AsText(table, include_headings, no_records_text);

        public static bool AsXmlTable(this DataTable table, SimpleXmlNode parent_node, bool include_headings, string no_records_text) =>
            DataTableXmlConverter.AsXmlTable(table, parent_node, include_headings, no_records_text);
    }
}
