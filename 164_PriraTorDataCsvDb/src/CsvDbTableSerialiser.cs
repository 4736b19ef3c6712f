/*
 * Turns a DataTable into CSV lines: a header line with every column name quoted, then one
 * comma-joined line per row. Lines are produced lazily, so nothing is computed until the caller
 * enumerates them, and a null table gives no lines.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PriraTor.Data.CsvDb
{
    /// <summary>
    /// Handles serialising a datatable to a text format (currently only CSV).
    /// <seealso cref="DataTableTextConverter"/>
    /// </summary>
    public class CsvDbTableSerialiser
    {
        private const string FIELD_DELIMITER = ",";
        private const string QUOTE = "\"";
        private const string ESCAPED_QUOTE = "\"\"";
        private static readonly char[] CHARS_REQUIRING_ESCAPING = { ',', '"' };

        public static IEnumerable<string> ToText(DataTable table)
        {
            if (table == null)
            {
                yield break;
            }
            
            // One array is reused for every row; string.Join copies its contents into each yielded
            // line, so the reuse does not alter earlier lines.
            var column_values = new string[(int) table.Columns.Count];
            for(int i = 0; i < table.Columns.Count; i++)
            {
                column_values[i] = table.Columns[i].ColumnName ?? string.Empty;
            }
            column_values = SurroundWithQuotes(column_values).ToArray();
            
            yield return string.Join(FIELD_DELIMITER, column_values);

            foreach (DataRow row in table.Rows)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    // DBNull values become empty text, since DBNull's ToString returns an empty
                    // string.
                    column_values[i] = row[i]?.ToString() ?? string.Empty;
                    // String columns are always quoted; other values only when their text holds a
                    // comma or quote, so a value such as 1,5 stays one field.
                    if (table.Columns[i].DataType == typeof(string) || column_values[i].IndexOfAny(CHARS_REQUIRING_ESCAPING) > -1) 
                    {
                        column_values[i] = SurroundWithQuotes(column_values[i]);
                    }
                }
                yield return string.Join(FIELD_DELIMITER, column_values);
            }
        }

        public static string SurroundWithQuotes(string text)
        {
            // Null or empty text becomes two quote characters, an empty quoted field. Example: He
            // said "hi" becomes "He said ""hi""", with the inner quotes doubled.
            return string.IsNullOrEmpty(text)
                ? ESCAPED_QUOTE 
                : QUOTE + text.Replace(QUOTE, ESCAPED_QUOTE) + QUOTE;
        }

        public static IEnumerable<string> SurroundWithQuotes(IEnumerable<string> values)
        {
            // Unlike the single-value overload, every value is quoted, and a null sequence gives
            // an empty one.
            return values?.Select(s => QUOTE + s.Replace(QUOTE, ESCAPED_QUOTE) + QUOTE) ?? Enumerable.Empty<string>();
        }
    }
}
