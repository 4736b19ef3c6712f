/*
 * Resolves placeholders of the form F<number>@column to a value read from one row of a DataTable
 * attached to a field. GetValue strips the field prefix and any surrounding quotes, then calls the
 * static GetColumnPlaceholderValueFromDataTable. KfiFieldPlaceholderHandler also calls that
 * method, passing its own row and logger. When a lookup fails, a warning is logged and an empty
 * result is returned instead of null.
 */
using PriraTor.Primitives;
using System;
using System.Data;
using PriraTor.Data;
using PriraTor.Placeholders;
using PriraTor.Primitives.Formatting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.Text.Placeholders;

/// <summary>
/// Handles database column placeholder handling for KFI fields.
/// eg. [F1@DB_COLUMN]
/// </summary>
internal class KfiFieldDbColumnPlaceholderHandler : IPlaceholderHandler
{
    private readonly ILogger _logger;
    
    int FieldNumber { get; }
    DataTable DataTable { get; }
    /// <summary>
    /// This is the zero-based row that values are read from. It defaults to the first row and can
    /// be changed after construction.
    /// </summary>
    public int RowIndex { get; set; }

    public KfiFieldDbColumnPlaceholderHandler(int field_number, DataTable data_table, ILogger logger, int row_index = 0)
    {
        FieldNumber = field_number;
        DataTable = data_table;
        _logger = logger;
        RowIndex = row_index;
    }

    public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        // The prefix is matched against the upper-cased text, so 'f3@col' still matches for field
        // 3.
        var prefix = $"F{FieldNumber}@";

        if (uppercase_placeholder_text.StartsWith(prefix))
        {
            // The column name is cut from the original-case text, so its casing is kept. For
            // example, 'F3@"Cust Name"' gives 'Cust Name' once the quotes are removed.
            var columnName = placeholder_text.Substring(prefix.Length);

            // Requiring a length above one stops a lone quote character from counting as both the
            // opening and closing quote, which would give a negative substring length.
            if (columnName.Length > 1 && columnName.StartsWith("\"") && columnName.EndsWith("\""))
                columnName = columnName.Substring(1, columnName.Length - 2);

            return GetColumnPlaceholderValueFromDataTable(placeholder_text, FieldNumber, DataTable, columnName, RowIndex, s => _logger.LogWarning(s));
        }

        return null;
    }

    public static ReplaceResult GetColumnPlaceholderValueFromDataTable(string placeholder_text, int field_number, DataTable data_table, string db_column_name, int row_index, Action<string> log_message)
    {
        // A null table fails this test because the lifted comparison with null is false, and so
        // does a table with no rows.
        if (data_table?.Rows.Count > 0)
        {
            // IndexOf returns -1 when no column has that name.
            var column_index = data_table.Columns.IndexOf(db_column_name);

            if (column_index > -1)
            {
                // The row index must lie in 0..Rows.Count-1. With 2 rows, an index of 2 is logged
                // and an empty result is returned.
                if (row_index > -1 && row_index < data_table.Rows.Count)
                {
                    var value = data_table.Rows[row_index][column_index];
                    return new ReplaceResult { Value = value.ToNonNullString() };   
                }

                log_message($"Unable to replace placeholder '{placeholder_text}' as the row index '{row_index}' is outside the range of the {Int32Formatting.PluraliseWithNumber(data_table.Rows.Count, "row")} returned in the query results attached to Field #{field_number}");
            }
            else
            {
                log_message($"Unable to replace placeholder '{placeholder_text}' as the column '{db_column_name}' was not found in the query results attached to Field #{field_number}");
            }
        }
        else
        {
            log_message($"Unable to replace placeholder '{placeholder_text}' as the Field '{field_number}' has no database results");
        }

        // Each failure path logs exactly one message and then falls through to this empty result.
        return ReplaceResult.Empty;
    }
}
