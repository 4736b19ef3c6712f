/*
 * Turns delimited text into a DataTable, and writes a DataTable back out as comma-separated lines.
 * Text, a file or a reader all end up in the TextReader overload of LoadFromText. That overload
 * parses lines with CsvParser and takes column names from an optional header row. It then gathers
 * the remaining rows as string arrays, can infer a type per column from every value, builds the
 * DataColumns and fills the rows through AddRow and CellValue. Private Column records carry each
 * column's name, type, nullability and width through that pass. Exceptions raised inside the
 * TextReader overload are logged and returned as a failed Result instead of being thrown.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using PriraTor.Primitives.Extensions;
using PriraTor.Data.Parsing.Csv;
using FluentResults;
using PriraTor.Text.Formatting;

namespace PriraTor.Data
{
    /// <summary>
    /// Instances hold only a logger; the text-writing and quoting helpers are static and need no
    /// instance.
    /// </summary>
    public class DataTableTextConverter
    {
        /// <summary>
        /// Receives load failures and the file path logged by LoadFromCSV.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Separator used only when writing with AsText; loading takes its delimiter from the
        /// caller.
        /// </summary>
        private const string FIELD_DELIMITER = ",";
        private const string QUOTE = "\"";
        private const string ESCAPED_QUOTE = "\"\"";

        /// <summary>
        /// A value in a non-string column is quoted on output only if it holds one of these, so a
        /// value whose text is 1,5 still stays a single field.
        /// </summary>
        private static readonly char[] CHARS_REQUIRING_ESCAPING = [',', '"'];

        public DataTableTextConverter(ILogger logger)
        {
            _logger = logger;
        }
        /// <summary>
        /// Uses NullLogger, so load errors are still returned in the Result but are written
        /// nowhere.
        /// </summary>
        public DataTableTextConverter() : this(NullLogger.Instance)
        {

        }

        /// <summary>
        /// Loads with quote stripping on and type inference off, so every column comes out as
        /// string; without a header, columns are named field 1, field 2 and so on.
        /// </summary>
        public Result<DataTable> ConvertFromText(string text, string column_delimiter, string table_name, bool includes_header)
        {
            if (string.IsNullOrEmpty(column_delimiter))
            {
                // An empty or null delimiter is replaced by the NUL character before it reaches
                // the parser.
                column_delimiter = "\0";
            }

            // -1 tells LoadFromText there is no header row, so data starts at the first parsed
            // line.
            var field_names_at_row = -1;
            if (includes_header)
            {
                field_names_at_row = 0;
            }

            return LoadFromText(text, column_delimiter, true, false, false, false, table_name, field_names_at_row);
        }

        /// <summary>
        /// Materialises one parsed line as an array, optionally stripping a surrounding pair of
        /// quotes from each value.
        /// </summary>
        private static string[] ExtractColumnValues(IEnumerable<string> column_values, bool remove_quotes)
        {
            if (remove_quotes)
            {
                column_values = column_values.Select(i => i.StripSurroundingQuotes(QUOTE));
            }
            return column_values.ToArray();
        }

        /// <summary>
        /// The StringReader is disposed once the TextReader overload returns; that overload reads
        /// all lines into an array first, so nothing is read after disposal.
        /// </summary>
        public Result<DataTable> LoadFromText(string text, string column_delimiter, bool remove_quotes, bool only_strings_are_quoted, bool determine_column_types, bool allow_nulls, string? table_name = null, int row_containing_field_names = 0)
        {

            using (var text_reader = new StringReader(text))
            {
                return LoadFromText(text_reader, column_delimiter, remove_quotes, only_strings_are_quoted, determine_column_types, allow_nulls, table_name, row_containing_field_names);
            }
        }

        /// <summary>
        /// row_containing_field_names is a zero-based index into the non-empty parsed lines, and -1
        /// means no header. Lines above the header row are never loaded. If the index is past the
        /// last line, the table gets no columns and no rows.
        /// </summary>
        public Result<DataTable> LoadFromText(TextReader text_reader, string column_delimiter, bool remove_quotes, bool only_strings_are_quoted, bool determine_column_types, bool allow_nulls, string? table_name = null, int row_containing_field_names = 0)
        {

            try
            {
                var columns = new List<Column>();

                var csv_parser = new CsvParser(text_reader, column_delimiter);
                // Lines that parse to no fields are dropped first, so blank lines neither count
                // toward the header index nor become empty rows.
                var lines = csv_parser.ParseLines().Where(l => l.Any()).ToArray();

                if (row_containing_field_names > -1 && lines.Length > row_containing_field_names)
                {
                    columns.Clear();
                    var column_names = ExtractColumnValues(lines[row_containing_field_names], true);
                    // Inference starts every header column at int and only widens it; with no data
                    // row after the header there is nothing to infer from, so string is used.
                    var default_column_type = determine_column_types && lines.Length > row_containing_field_names + 1 ? typeof(int) : typeof(string);
                    columns.AddRange(column_names.Select(column_name => new Column(column_name, default_column_type, allow_nulls)));
                }

                // Ends as the field count of the widest data row, or stays -1 when there are no
                // data rows.
                var field_count = -1;
                // When types are inferred and only strings carry quotes, the quotes stay on the
                // stored values. A quoted "42" then fails the integer pattern in
                // DetermineFieldTypes and moves the column off int. CellValue strips those quotes
                // later.
                var remove_quotes_during_load = remove_quotes && (!determine_column_types || !only_strings_are_quoted);

                var list_of_fields = new List<string[]>(lines.Length);

                for (var row = row_containing_field_names + 1; row < lines.Count(); row++)
                {
                    if (lines[row].Any())
                    {
                        var fields = ExtractColumnValues(lines[row], remove_quotes_during_load);
                        field_count = Math.Max(field_count, fields.Length);
                        list_of_fields.Add(fields);
                    }
                }

                // Runs before any DataColumn exists, because the column types must be fixed before
                // the table is built.
                if (determine_column_types)
                {
                    DetermineFieldTypes(field_count, columns, allow_nulls, list_of_fields);
                }

                // A null or empty table name becomes table1.
                if (string.IsNullOrEmpty(table_name))
                {
                    table_name = "table1";
                }

                var table = new DataTable(table_name);

                // Suspends notifications, index maintenance and constraint checks while rows are
                // added, until EndLoadData.
                table.BeginLoadData();

                // Rows wider than the header get extra string columns, so every field has a column
                // to land in.
                while (columns.Count() < field_count)
                {
                    columns.Add(new Column(string.Empty, typeof(string), allow_nulls));
                }

                for (int i = 0; i < columns.Count; i++)
                {
                    var column = columns[i];
                    if (string.IsNullOrEmpty(column.Name))
                    {
                        // Example: a header a,,c gives the middle column the name field 2.
                        column.Name = string.Format("field {0}", (i + 1));
                    }
                    var dc = new DataColumn(column.Name, column.Type);
                    dc.AllowDBNull = column.AllowNull;
                    // Only inferred string columns get a MaxLength, and only when twice the
                    // longest value exceeds 255. A longest value of 200 characters gives 400,
                    // while 100 characters gives 255 and no limit.
                    if (determine_column_types && column.Type == typeof(string) && column.Width > 255)
                    {
                        dc.MaxLength = column.Width;
                    }
                    table.Columns.Add(dc);
                }

                for (int i = 0; i < list_of_fields.Count; i++)
                {
                    // remove_quotes is passed unchanged, so quotes kept through the inference pass
                    // are stripped here.
                    AddRow(table, list_of_fields[i], remove_quotes, columns);
                }

                table.EndLoadData();

                return table;
            }
            catch (Exception e)
            {
                // A DataColumnCollection rejects duplicate column names, so a header that repeats
                // a name ends here as a failed Result.
                _logger.LogError(e, e.Message);
                return Result.Fail(new ExceptionalError(e));
            }
        }

        /// <summary>
        /// Fills cells left to right; a row shorter than the table leaves its trailing cells at
        /// their defaults. columns and table.Columns share the same order and count.
        /// </summary>
        private static void AddRow(DataTable table, string[] field_values, bool remove_quotes, List<Column> columns)
        {
            var row = table.NewRow();

            var field_count = field_values != null ? field_values.Length : 0;

            for (int i = 0; i < field_count; i++)
            {
                row[i] = CellValue(field_values[i], remove_quotes, table.Columns[i], columns[i].AllowNull);
            }

            table.Rows.Add(row);
        }

        /// <summary>
        /// Returns the cleaned string for the DataRow to convert to the column type, or DBNull for
        /// an empty value in a non-string column that allows nulls.
        /// </summary>
        private static object? CellValue(string? raw_cell_value, bool remove_quotes, DataColumn data_column, bool allow_nulls)
        {
            var cell_value = raw_cell_value;

            if (remove_quotes)
            {
                cell_value = cell_value?.StripSurroundingQuotes(QUOTE);
            }
            if (data_column.DataType == typeof(decimal))
            {
                cell_value = CurrencyFormatter.ToDecimalString(cell_value, 2);  // attempt to standardise formatting and removing thousands separators etc
            }

            // Example: an empty field in a nullable int column yields DBNull, while the same field
            // in a string column stays an empty string.
            if (data_column.DataType == typeof(string) || !string.IsNullOrEmpty(cell_value) || !allow_nulls)
            {
                return cell_value;
            }

            return DBNull.Value;
        }

        /// <summary>
        /// Widens each column's type over all data values and records the longest raw value per
        /// column as its width; columns never seen with a value end as string.
        /// </summary>
        private static void DetermineFieldTypes(int field_count, List<Column> columns, bool allow_nulls_default, List<string[]> line_fields)
        {
            if (field_count > 0)
            {
                // Columns beyond the header start at int, as header columns do.
                while (columns.Count() < field_count)
                {
                    columns.Add(new Column(string.Empty, typeof(int), allow_nulls_default));
                }
                var field_has_values = new bool[field_count];
                for (int i = 0; i < line_fields.Count; i++)
                {
                    var fields = line_fields[i];
                    var y = fields != null ? fields.Length : 0;
                    for (int x = 0; x < field_count; x++)
                    {
                        var column = columns[x];
                        // A value counts only if it is non-empty after stripping quotes; missing
                        // or empty values instead mark the column nullable.
                        if (x < y && fields[x] != null && fields[x]!.StripSurroundingQuotes(QUOTE).Length > 0)
                        {
                            if (!field_has_values[x])
                            {
                                field_has_values[x] = true;
                            }
                            if (column.Type != typeof(string))
                            {  // can only get more general
                                // The chain runs int, decimal, double, DateTime, string, and one
                                // value can pass several steps at once. For example, 3.5 fails the
                                // integer pattern and becomes decimal, then stays decimal if
                                // IsDecimal accepts it.
                                if (column.Type == typeof(int))
                                {
                                    if (Regex.IsMatch(fields[x]!, @"^-?\d+$"))
                                    {
                                        // A whole number outside the Int32 range, such as
                                        // 9999999999, goes straight to string rather than to
                                        // decimal.
                                        if (!SqlValue.IsInt32(fields[x]!))
                                        {
                                            column.Type = typeof(string);
                                        }
                                    }
                                    else
                                    {
                                        column.Type = typeof(decimal);
                                    }
                                }
                                if (column.Type == typeof(decimal) && !SqlValue.IsDecimal(fields[x]!))
                                {
                                    column.Type = typeof(double);
                                }
                                if (column.Type == typeof(double) && !SqlValue.IsDouble(fields[x]!))
                                {
                                    column.Type = typeof(DateTime);
                                }
                                if (column.Type == typeof(DateTime) && !SqlValue.IsDateTime(fields[x]!))
                                {
                                    column.Type = typeof(string);
                                }
                            }
                            // Width tracks the raw value, including any quotes kept during load.
                            if (fields[x]?.Length > column.Width)
                            {
                                column.Width = fields[x]!.Length;
                            }
                        }
                        else
                        {
                            column.AllowNull = true;
                        }
                    }
                }
                for (int x = 0; x < columns.Count; x++)
                {
                    var column = columns[x];
                    // Header columns beyond the widest data row, and columns holding only empty
                    // values, end as string; the former are also made nullable.
                    if (x >= field_count || !field_has_values[x])
                    {
                        column.Type = typeof(string);
                    }
                    if (x >= field_count)
                    {
                        column.AllowNull = true;
                    }
                    if (column.Type == typeof(string))
                    {
                        // Width becomes the planned string length, twice the longest value but at
                        // least 255; other types drop it.
                        column.Width = Math.Max(255, 2 * column.Width);
                    }
                    else
                    {
                        column.Width = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Yields lines lazily, so the table is read only as the caller enumerates. Headings are
        /// all quoted; cells in string columns are always quoted, other cells only when they
        /// contain a comma or quote.
        /// </summary>
        public static IEnumerable<string> AsText(DataTable table, bool include_headings, string? no_records_text)
        {
            var column_values = new string[table.Columns.Count];

            if (include_headings)
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    column_values[i] = table.Columns[i].ColumnName ?? string.Empty;
                }
                column_values = SurroundWithQuotes(column_values).ToArray();

                yield return string.Join(FIELD_DELIMITER, column_values);
            }

            // With no rows, no_records_text is written as one unquoted line; when it is empty,
            // nothing follows the heading line.
            if (table.Rows.Count == 0 && !string.IsNullOrEmpty(no_records_text))
            {
                yield return no_records_text;
            }
            else
            {
                // column_values is reused for every row; each entry is overwritten before the
                // join.
                foreach (DataRow row in table.Rows)
                {
                    for (int i = 0; i < table.Columns.Count; i++)
                    {
                        // DBNull and null become empty text, which a string column writes as two
                        // quote characters.
                        column_values[i] = row[i]?.ToString() ?? string.Empty;
                        if (table.Columns[i].DataType == typeof(string) || column_values[i].IndexOfAny(CHARS_REQUIRING_ESCAPING) > -1)
                        {
                            column_values[i] = SurroundWithQuotes(column_values[i]);
                        }
                    }

                    yield return string.Join(FIELD_DELIMITER, column_values);
                }
            }
        }

        /// <summary>
        /// Doubles embedded quotes and wraps the result, so He said "hi" becomes "He said ""hi""".
        /// Null or empty text gives two quote characters, an empty quoted field.
        /// </summary>
        public static string SurroundWithQuotes(string? text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return QUOTE + text.Replace(QUOTE, ESCAPED_QUOTE) + QUOTE;
            }
            return ESCAPED_QUOTE;
        }

        /// <summary>
        /// Sequence form used for headings; a null sequence gives an empty one, and an empty
        /// element also gives two quote characters.
        /// </summary>
        public static IEnumerable<string> SurroundWithQuotes(IEnumerable<string>? values)
        {
            return values?.Select(s => QUOTE + s.Replace(QUOTE, ESCAPED_QUOTE) + QUOTE) ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Reads the file as Windows-1252 unless a byte order mark names another encoding. Every
        /// line is treated as data with no header, so columns are named field 1 onward; quotes are
        /// stripped and all columns stay string.
        /// </summary>
        public Result<DataTable> LoadFromCSV(string file_path, string column_delimiter)
        {
            _logger.LogInformation("Loading all text from file '{file_path:l}'", file_path);

            using (var reader = new StreamReader(file_path, Encoding.GetEncoding(1252), true))
            {
                return LoadFromText(reader, column_delimiter, true, false, false, false, null, -1);
            }
        }

        /// <summary>
        /// Mutable per-column plan: during inference Width holds the longest raw value, and
        /// afterwards the planned string length or 0.
        /// </summary>
        private class Column
        {
            public Column(string name, Type type, bool allow_null)
            {
                Name = name;
                Type = type;
                AllowNull = allow_null;
            }

            public string Name { get; set; }

            public Type Type { get; set; }

            public bool AllowNull { get; set; }

            public int Width { get; set; }
        }
    }
}
