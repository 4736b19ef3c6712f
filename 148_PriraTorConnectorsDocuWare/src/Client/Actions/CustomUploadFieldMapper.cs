/*
 * Turns an upload field set into a flat list of cabinet field values. Its top-level custom fields
 * become typed primitive values. Each nested field set becomes a table: that set's own nested
 * field sets are the rows, and each row's fields are the columns. Field sets flagged as ignored
 * are skipped with a debug log at both table and row level, and fields with a null or empty value
 * are dropped. All type conversion happens in MapPrimitive, which serves both the top level and
 * the rows, so a bad date or number anywhere aborts the whole mapping with an exception.
 */
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.DocuWare.Library.Models;
using PriraTor.Connectors.DocuWare.Library;
using System;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace PriraTor.Connectors.DocuWare.Client.Actions
{
    internal class CustomUploadFieldMapper
    {
        private readonly ILogger _logger;
        public CustomUploadFieldMapper(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Maps an upload field set to a list of cabinet field values.
        /// </summary>
        /// <param name="upload_field_set">the upload field set.</param>
        /// <returns>the cabinet field values</returns>
        public IList<ICabinetFieldValue> Map(IFieldSet upload_field_set)
        {
            // Primitives are added before tables, each group in input order, so the output order
            // follows the input.
            var cabinetFields = new List<ICabinetFieldValue>();

            foreach (var custom_field in upload_field_set.CustomFields)
            {
                var cabinetField = MapPrimitive(custom_field);
                // Null means either an empty value or a Keywords field, and neither produces an
                // entry.
                if (cabinetField != null)
                {
                    cabinetFields.Add(cabinetField);
                }
            }

            foreach (var group in upload_field_set.CustomFieldSets)
            {
                if (group.IsIgnored)
                {
                    _logger.LogDebug("Skipping '{FieldSetName}', field set is ignored", group.Name);
                    continue;
                }

                var table = MapTable(group);
                // A table is added even when every one of its rows was ignored, which gives a
                // table value with no rows.
                cabinetFields.Add(table);
            }

            return cabinetFields;
        }

        private CabinetTableFieldValue MapTable(IFieldSet table_field_set)
        {
            var rows = new List<CabinetTableRowValue>();

            var rowName = new TableRowTemplateNameGenerator();            
            rowName.Generate(table_field_set.Name);

            // Only the nested field sets are read as rows; plain fields on the table set itself
            // are not read here.
            foreach (var row in table_field_set.CustomFieldSets)
            {
                if (row.IsIgnored)
                {
                    _logger.LogDebug("Skipping '{FieldSetName}', field set is ignored", row.Name);
                    continue;
                }

                var r = MapRow(row);
                rows.Add(r);
            }

            return new CabinetTableFieldValue()
            {
                FieldName = table_field_set.Name,
                Rows = rows
            };
        }

        private CabinetTableRowValue MapRow(IFieldSet row_field_set)
        {
            // Columns come from the row's Fields, whereas the top level reads CustomFields.
            var columns = new List<CabinetPrimitiveFieldValue>();

            foreach (var item in row_field_set.Fields)
            {
                var column = MapPrimitive(item);
                // Empty cells are left out, so rows of the same table can have different column
                // counts.
                if (column != null)
                {
                    columns.Add(column);
                }
            }

            return new CabinetTableRowValue()
            {
                Columns = columns
            };
        }

        private CabinetPrimitiveFieldValue? MapPrimitive(ITargetField upload_field)
        {
            // Only null or empty is rejected; a whitespace-only value still passes and, for Text,
            // is kept as it is.
            if (!string.IsNullOrEmpty(upload_field.Value))
            {
                object? value = null;
                var sval = upload_field.Value;
                CabinetFieldTypes field_type = CabinetFieldTypes.String;

                _logger.LogInformation(
                    "Processing field - Name:'{Name}', Value:'{Value}', Type:'{Type}'",
                    upload_field.Name, upload_field.Value, upload_field.SelectedType);

                // Matching is exact and case-sensitive. Any other type name falls through with
                // value null and type String, and still produces an entry.
                switch (upload_field.SelectedType)
                {
                    case "Keywords":
                        _logger.LogWarning("Keyword fields are currently not supported.");
                        return null;
                    case "Date":
                        try
                        {
                            // Parsing uses the current culture, so the same text can give
                            // different dates under different regional settings; the error message
                            // shows that culture's short date pattern as a hint.
                            value = DateTime.Parse(sval);
                            field_type = CabinetFieldTypes.DateTime;
                        }
                        catch
                        {
                            throw new Exception($"Field '{upload_field.Name}' value of '{sval}' is invalid."
                                + "\nThe date/time value should be in the format '"
                                + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + "'");
                        }
                        break;
                    case "Number":
                        try
                        {
                            // Group separators of the current culture are stripped first, so "1,234.50"
                            // parses as 1234.50 where the comma groups digits; the rest is still parsed
                            // with the current culture.
                            value = decimal.Parse(sval.Replace(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator, ""));
                            field_type = CabinetFieldTypes.Numeric;
                        }
                        catch
                        {
                            throw new Exception($"Field '{upload_field.Name}' value of '{sval}' can't be converted to a number.");
                        }
                        break;
                    case "Text":
                        value = sval;
                        field_type = CabinetFieldTypes.String;
                        break;
                }

                return new CabinetPrimitiveFieldValue()
                {
                    Type = field_type,
                    FieldName = upload_field.Name,
                    FieldValue = value
                };
            }
            return null;
        }
    }
}
