/*
 * Resolves "F<n>@column" placeholders for one fixed field number by reading a cell from a
 * DataTable. GetValue checks the prefix, takes the column name from the original-case text, and
 * strips an optional pair of surrounding double quotes. It then calls the static lookup, which is
 * also public for use by other handlers. The lookup checks that the table has rows, that the
 * column exists and that the row index is in range. If any check fails, it logs a warning through
 * the supplied callback and returns ReplaceResult.Empty instead of null.
 */
using System;
using Microsoft.Extensions.Logging;
using PriraTor.Data;
using PriraTor.Placeholders;
using System.Data;
using PriraTor.Primitives.Formatting;
using PriraTor.Core.Placeholders.Services;

namespace PriraTor.Core.Kfis.Placeholders;

/// <summary>
/// A single field placeholder handler (replaces {F#@COLUMN-NAME}).
/// This handler will search the associated database values for the placeholder.
/// </summary>
internal class KfiFieldDbColumnPlaceholderHandler: IPlaceholderHandler
{
    private readonly ILogger _logger;

    private int FieldNumber { get; }
    private DataTable DataTable { get; }
    /// <summary>
    /// RowIndex is settable, so the row read can be changed after construction.
    /// </summary>
    public int RowIndex { get; set; }

    public KfiFieldDbColumnPlaceholderHandler(int field_number, DataTable data_table, ILogger logger, int row_index = 0)
    {
        FieldNumber = field_number;
        DataTable = data_table;
        _logger = logger;
        RowIndex = row_index;
    }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        // For field 3 the prefix is "F3@"; it is compared with the uppercase text, so "f3@Total"
        // matches too.
        string startsWithText = $"F{FieldNumber}@";

        if (uppercase_placeholder_text.StartsWith(startsWithText))
        {
            // Extract column name (trim double quotes if present)
            string columnName = placeholder_text.Substring(startsWithText.Length);

            // Quotes are removed only when both ends have one and the name is longer than one
            // character. "\"Total\"" becomes "Total", but a lone "\"" is kept.
            if (columnName.Length > 1 && columnName.StartsWith("\"") && columnName.EndsWith("\""))
            {
                columnName = columnName.Substring(1, columnName.Length - 2);
            }

            // Failures in the lookup are reported as warnings on this handler's logger.
            return GetColumnPlaceholderValueFromDataTable(placeholder_text, FieldNumber, DataTable, columnName, RowIndex,
                s => _logger.LogWarning(s));
        }
        return null;
    }

    public static ReplaceResult GetColumnPlaceholderValueFromDataTable(string placeholder_text, int field_number, DataTable data_table, string db_column_name, int row_index, Action<string> log_message)
    {
        // Return the DB result from the requested row
        if (data_table != null && data_table.Rows.Count > 0)
        {
            // Find the column that matches the db column name
            int columnIndex = data_table.Columns.IndexOf(db_column_name);

            // IndexOf returns -1 when the column name is not found.
            if (columnIndex > -1)
            {
                // Ensure the row exists
                if (row_index > -1 && row_index < data_table.Rows.Count)
                {
                    // SqlValue.ToNonNullString converts the cell for output, which includes
                    // database null values.
                    return new ReplaceResult
                    { 
                        Value = SqlValue.ToNonNullString(data_table.Rows[row_index][columnIndex]),
                    };
                }
                // Reached when the column exists but the row index is negative or at least
                // Rows.Count.
                log_message.Invoke($"Unable to replace placeholder '{placeholder_text}' as the row index '{row_index}' is outside the range of the {Int32Formatting.PluraliseWithNumber(data_table.Rows.Count, "row", "", "s")} returned in the query results attached to Field #{field_number}");
            }
            else
            {
                log_message.Invoke($"Unable to replace placeholder '{placeholder_text}' as the column '{db_column_name}' was not found in the query results attached to Field #{field_number}");
            }
        }
        else
        {
            // A null table and a table with zero rows both produce this message.
            log_message.Invoke($"Unable to replace placeholder '{placeholder_text}' as the Field '{field_number}' has no database results");
        }

        // Each failed lookup ends here, so the placeholder is recognised but replaced with an
        // empty value.
        return ReplaceResult.Empty;
    }
}
