/*
 * Writes a DataTable into a SimpleXmlNode tree in one of two shapes: one element per row with a
 * child element per column, or an HTML-style table of tr, th and td elements. Both methods return
 * false and append nothing when the table is null or has no columns. Both render cell values
 * through SqlValue.ToNonNullString.
 */
using PriraTor.Primitives.Extensions;
using PriraTor.Xml;
using System.Data;

namespace PriraTor.Data
{
    public class DataTableXmlConverter
    {
        /// <summary>
        /// Rows get a 1-based id attribute, so the third row carries id 3; a table with columns but
        /// no rows returns true without appending anything.
        /// </summary>
        public static bool AsXml(DataTable table, SimpleXmlNode parent_node, string row_node_name)
        {
            if (table == null || table.Columns.Count == 0)
            {
                return false;
            }
            if (table.Rows.Count == 0)
            {
                return true;
            }

            if (string.IsNullOrEmpty(row_node_name))
            {
                row_node_name = "row";
            }
            var i = 0;
            foreach (DataRow row in table.Rows)
            {
                var row_node = parent_node.AppendChildNode(row_node_name);
                i += 1;
                row_node.AppendAttribute("id", i.ToString());
                for (int c = 0; c < table.Columns.Count; c++)
                {
                    // Column names become element names, and a null name becomes empty text.
                    row_node.AppendChildNodeWithText(table.Columns[c].ColumnName ?? string.Empty, SqlValue.ToNonNullString(row[c]));
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike AsXml, always appends the table element once the table has columns, even with no
        /// rows.
        /// </summary>
        public static bool AsXmlTable(DataTable table, SimpleXmlNode parent_node, bool include_headings, string no_records_text)
        {
            if (table == null || table.Columns.Count == 0)
            {
                return false;
            }

            var table_node = parent_node.AppendChildNode("table");

            if (include_headings)
            {
                var heading_row_node = table_node.AppendChildNode("tr");
                foreach (DataColumn c in table.Columns)
                {
                    heading_row_node.AppendChildNodeWithText("th", c.ColumnName);
                }
            }

            if (table.Rows.Count == 0 && !string.IsNullOrEmpty(no_records_text))
            {
                // The placeholder cell spans every column, so a three-column table gets colspan 3.
                table_node.AppendChildNode("tr").AppendChildNodeWithText("td", no_records_text).AppendAttribute("colspan", table.Columns.Count.ToString());
            }
            else
            {
                foreach (DataRow row in table.Rows)
                {
                    var row_node = table_node.AppendChildNode("tr");
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        row_node.AppendChildNodeWithText("td", SqlValue.ToNonNullString(row[i]));
                    }
                }
            }

            return true;
        }
    }
}
