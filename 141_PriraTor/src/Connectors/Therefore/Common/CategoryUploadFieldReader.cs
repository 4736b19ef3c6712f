/*
 * Converts upload target fields into CategoryFieldValue results through a converter supplied by
 * the caller. A field whose name has no colon is a plain category field. A name of the form
 * Caption:Row:Column is grouped into a table by caption and into a row by number, each created the
 * first time it appears. ReaderValues converts the plain fields first and then each table, either
 * from its stored rows or, when a CSV reader is given, once per CSV line using the table's first
 * row as a template. A true "Skip Line" column drops a row, and fields, tables and columns are all
 * matched ignoring case.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Csv;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace PriraTor.Connectors.Therefore.Common
{
    public class CategoryUploadFieldReader
    {
        /// <summary>
        /// Plain fields are converted with a null table caption and row 0; table fields receive the
        /// table name and a 1-based row number counting only rows that were not skipped.
        /// </summary>
        public delegate CategoryFieldValue ValueConverterDelegate(ILogger logger, string table_caption, int row_number, CategoryFieldRef field_ref, string field_value, string field_type);

        private const string SKIP_LINE_COLUMN = "Skip Line";
        private const string TABLE_GROUP = "table";
        private const string ROW_GROUP = "rowno";
        private const string COLUMN_GROUP = "column";
        /// <summary>
        /// Keyed by the full field name, ignoring case, so a second field with the same name makes
        /// Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, FieldValue> Fields { get; }
        private Dictionary<string, Table> Tables { get; }
        private ILogger _logger;
        /// <summary>
        /// The caption and column cannot contain colons and the row must be digits; for example
        /// "Items:2:Qty" gives table "Items", row "2" and column "Qty".
        /// </summary>
        private readonly Regex _tableFieldNameRegex = new Regex(@"^(?<table>[^:]+):(?<rowno>\d+):(?<column>[^:]+)$");

        private CategoryUploadFieldReader(ILogger logger)
        {
            _logger = logger;

            Fields = new Dictionary<string, FieldValue>(StringComparer.CurrentCultureIgnoreCase);
            Tables = new Dictionary<string, Table>(StringComparer.CurrentCultureIgnoreCase);
        }

        private void AppendCategoryField(Sdk.Client.Actions.Upload.ITargetField field)
        {
            AppendCategoryField(field.Name, field.SelectedType, field.Value);
        }

        private void AppendCategoryField(Sdk.Service.Actions.Upload.ITargetField field)
        {
            AppendCategoryField(field.Name, field.SelectedType, field.Value);
        }

        private void AppendCategoryField(string name, string selected_type, string value)
        {
            CategoryFieldRef fieldRef = CategoryFieldRef.Parse(name);

            // A duplicate name throws ArgumentException here, which ends the whole read.
            Fields.Add(name, new FieldValue(fieldRef, selected_type, value));
        }

        private void AppendTableRowField(Sdk.Client.Actions.Upload.ITargetField field)
        {
            AppendTableRowField(field.Name, field.SelectedType, field.Value);
        }

        private void AppendTableRowField(Sdk.Service.Actions.Upload.ITargetField field)
        {
            AppendTableRowField(field.Name, field.SelectedType, field.Value);
        }

        private void AppendTableRowField(string name, string selected_type, string value)
        {
            var match = _tableFieldNameRegex.Match(name);
            if (!match.Success)
            {
                // The doubled braces print literally, so the message shows the expected
                // {TableCaption}:{RowNumber}:{ColumnName} pattern.
                throw new Exception($"Table column field name '{name}' is formatted incorrectly, it should be {{TableCaption}}:{{RowNumber}}:{{ColumnName}}");
            }

            string table_caption = match.Groups[TABLE_GROUP].Value;
            int row_number = StringConverter.ForceConvertToInteger(match.Groups[ROW_GROUP].Value, 1);
            CategoryFieldRef column_ref = CategoryFieldRef.Parse(match.Groups[COLUMN_GROUP].Value);

            // A table and its row are always created together here, so every stored table has at
            // least one row, which ReadTableFieldsFromCsv relies on.
            if (!Tables.TryGetValue(table_caption, out Table table))
            {
                table = new Table(table_caption);
                Tables.Add(table_caption, table);
            }
            if (!table.Rows.TryGetValue(row_number, out TableRow row))
            {
                row = new TableRow(row_number);
                table.Rows.Add(row_number, row);
            }

            // The same column twice in one row throws from Add.
            row.Columns.Add(column_ref.ToString(), new FieldValue(column_ref, selected_type, value));
        }

        private IEnumerable<CategoryFieldValue> ReadCategoryFields(ValueConverterDelegate value_converter)
        {
            var output_fields = new List<CategoryFieldValue>();

            foreach (var field in Fields.Values)
            {
                _logger.LogDebug($"Reading field '{field.FieldRef}'; Type='{field.Type}'; Value='{field.TextValue}'");

                // Plain fields carry no table, hence the null caption and row 0.
                var field_value = value_converter(_logger, null, 0, field.FieldRef, field.TextValue, field.Type);
                output_fields.Add(field_value);
            }

            return output_fields;
        }

        private IEnumerable<CategoryFieldValue> ReadTableFields(Table table, ValueConverterDelegate value_converter)
        {
            var output_fields = new List<CategoryFieldValue>();

            // The numbers in the field names are not used for output; rows are renumbered in
            // enumeration order. If rows 1, 5 and 7 exist and row 5 is skipped, row 1 becomes 1
            // and row 7 becomes 2.
            int row_number = 1;
            foreach (var row in table.Rows.Values)
            {
                _logger.LogInformation($"Reading row number {row.RowNumber}");
                // The skip flag is read from the row's own value; the column itself is left out of
                // the output by the check below.
                if (row.Columns.TryGetValue(SKIP_LINE_COLUMN, out var skip_field))
                {
                    if (StringConverter.ConvertToBoolean(skip_field.TextValue))
                    {
                        _logger.LogInformation($"Skipping row");

                        continue;
                    }
                }


                foreach (var field in row.Columns.Values)
                {
                    // A null ColumnName counts as not the skip column, so that field is converted.
                    if (field.FieldRef.ColumnName?.Equals(SKIP_LINE_COLUMN, StringComparison.CurrentCultureIgnoreCase) ?? false)
                        continue;

                    _logger.LogDebug($"Reading field '{field.FieldRef}'; Type='{field.Type}'; Value='{field.TextValue}'");

                    var field_value = value_converter(_logger, table.Name, row_number, field.FieldRef, field.TextValue, field.Type);
                    output_fields.Add(field_value);
                }
                row_number++;
            }

            return output_fields;
        }

        private IEnumerable<CategoryFieldValue> ReadTableFieldsFromCsv(Table table, ValueConverterDelegate value_converter, CsvReader csv_reader)
        {
            var output_fields = new List<CategoryFieldValue>();
            // Every other stored row of this table is ignored; First cannot fail because each
            // table is created together with a row.
            var row = table.Rows.Values.First(); // The first row will be used as the reference for this CSV

            int line_number = 1;
            int row_number = 1;
            foreach (var line in csv_reader.Lines)
            {
                // Captures the current line, so each template field's text value is used as the
                // name of the CSV column to read; a template value "Quantity" returns that line's
                // Quantity column.
                string GetColumnValue(FieldValue field)
                {
                    return line.ColumnValue(field.TextValue);
                }

                _logger.LogInformation($"Reading CSV line {line_number}");
                line_number++;

                if (row.Columns.TryGetValue(SKIP_LINE_COLUMN, out var skip_field))
                {
                    // Here the skip flag comes from the CSV column named by the skip field's
                    // value, not from the value itself.
                    if (StringConverter.ConvertToBoolean(GetColumnValue(skip_field)))
                    {
                        _logger.LogInformation($"Skipping row");

                        continue;
                    }
                }

                foreach (var field in row.Columns.Values)
                {
                    if (field.FieldRef.ColumnName?.Equals(SKIP_LINE_COLUMN, StringComparison.CurrentCultureIgnoreCase) ?? false)
                        continue;


                    var field_value_string = GetColumnValue(field);
                    _logger.LogDebug($"Reading field '{field.FieldRef}'; Type='{field.Type}'; Value='{field_value_string}'");

                    var field_value = value_converter(_logger, table.Name, row_number, field.FieldRef, field_value_string, field.Type);
                    output_fields.Add(field_value);
                }
                row_number++;
            }
            return output_fields;
        }

        /// <summary>
        /// Takes the client-side field type; any name containing a colon takes the table path, so a
        /// colon-bearing name that does not match the table pattern throws.
        /// </summary>
        internal static List<CategoryFieldValue> ReadValues(ILogger logger, IEnumerable<Sdk.Client.Actions.Upload.ITargetField> custom_fields, ValueConverterDelegate value_converter, CsvReader csv_reader)
        {
            var reader = new CategoryUploadFieldReader(logger);
            foreach (var custom_field in custom_fields)
            {
                if (custom_field.Name.Contains(":"))
                {
                    reader.AppendTableRowField(custom_field);
                }
                else
                {
                    reader.AppendCategoryField(custom_field);
                }
            }

            return ReaderValues(logger, reader, value_converter, csv_reader);
        }


        /// <summary>
        /// Takes the service-side field type, with the same routing as the client-side overload.
        /// </summary>
        internal static List<CategoryFieldValue> ReadValues(ILogger logger, IEnumerable<Sdk.Service.Actions.Upload.ITargetField> custom_fields, ValueConverterDelegate value_converter, CsvReader csv_reader)
        {
            var reader = new CategoryUploadFieldReader(logger);
            foreach (var custom_field in custom_fields)
            {
                if (custom_field.Name.Contains(":"))
                {
                    reader.AppendTableRowField(custom_field);
                }
                else
                {
                    reader.AppendCategoryField(custom_field);
                }
            }

            return ReaderValues(logger, reader, value_converter, csv_reader);
        }

        /// <summary>
        /// The result lists all plain fields first, then each table's fields in turn, and the same
        /// CSV reader is used for every table.
        /// </summary>
        internal static List<CategoryFieldValue> ReaderValues(ILogger logger, CategoryUploadFieldReader reader, ValueConverterDelegate value_converter, CsvReader csv_reader)
        {
            var output_fields = new List<CategoryFieldValue>();

            var category_fields = reader.ReadCategoryFields(value_converter);
            output_fields.AddRange(category_fields);

            foreach (var table in reader.Tables.Values)
            {
                logger.LogInformation($"Reading table '{table.Name}'");

                if (csv_reader == null)
                {
                    var table_fields = reader.ReadTableFields(table, value_converter);
                    output_fields.AddRange(table_fields);
                }
                else
                {
                    var table_fields = reader.ReadTableFieldsFromCsv(table, value_converter, csv_reader);
                    output_fields.AddRange(table_fields);
                }

            }
            return output_fields;
        }

        /// <summary>
        /// An immutable record of one field's parsed reference, selected type and raw text.
        /// </summary>
        private class FieldValue
        {
            public CategoryFieldRef FieldRef { get; }
            public string Type { get; }
            public string TextValue { get; }

            public FieldValue(CategoryFieldRef field_ref, string type, string text_value)
            {
                FieldRef = field_ref;
                Type = type;
                TextValue = text_value;
            }
        }

        /// <summary>
        /// Columns ignore case, so the "Skip Line" lookup also matches other casings.
        /// </summary>
        private class TableRow
        {
            public int RowNumber { get; }
            public Dictionary<string, FieldValue> Columns { get; }

            public TableRow(int row_number)
            {
                RowNumber = row_number;
                Columns = new Dictionary<string, FieldValue>(StringComparer.CurrentCultureIgnoreCase);
            }
        }

        private class Table
        {
            public string Name { get; }
            public Dictionary<int, TableRow> Rows { get; }

            public Table(string name)
            {
                Name = name;
                Rows = new Dictionary<int, TableRow>();
            }
        }

    }
}
