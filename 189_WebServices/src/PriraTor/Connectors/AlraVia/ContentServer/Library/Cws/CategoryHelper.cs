/*
 * Copies the values of a CategoryValue into a server attribute group template, in place.
 * PopulateValues walks the given attributes and finds the template value whose Description matches
 * each attribute's Name, ignoring case. It converts and writes the values according to the
 * template value's runtime type, and for set attributes it recurses into each row. CopyRow
 * supplies extra rows by cloning the layout of the first template row with empty values.
 * Attributes with no matching template value, or whose type no case handles, are skipped, and
 * those template values keep what they had.
 */
using System;
using System.Globalization;
using System.Linq;
using PriraTor.Connectors.AlraVia.ContentServer.Library.Models;
using WebServices.Cws.DocumentManagement;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws
{
    /// <summary>
    /// Fills a category template (the server's attribute group) with the values the upload gives (called by
    /// ContentServerClient; not shipped, written for the build from those calls). An attribute is matched by its
    /// display name (the template value's Description); values the template has no attribute for are left out.
    /// </summary>
    internal static class CategoryHelper
    {
        public static void PopulateAttributeGroupTemplate(AttributeGroup group, CategoryValue category_value)
        {
            // If there is nothing to fill or nothing to fill from, the group is left unchanged
            // instead of throwing.
            if (group?.Values == null || category_value?.Attributes == null)
            {
                return;
            }

            PopulateValues(group.Values, category_value.Attributes);
        }

        private static void PopulateValues(DataValue[] template_values, AttributeValue[] attributes)
        {
            foreach (var attribute in attributes)
            {
                // When two template values share a description, the first one wins; no match gives
                // null, which no case in the switch takes, so the attribute is skipped.
                var template_value = template_values.FirstOrDefault(value => string.Equals(value.Description, attribute.Name, StringComparison.OrdinalIgnoreCase));
                switch (template_value)
                {
                    case TableValue table:
                        // Only the model's RowValue entries count as rows, and a null list gives
                        // an empty array, which empties the table.
                        var rows = attribute.Values?.OfType<Models.RowValue>().ToArray() ?? Array.Empty<Models.RowValue>();
                        // The template carries one row of the set; further rows copy its attribute layout.
                        var template_row = table.Values?.FirstOrDefault();
                        // Rows are matched by position. Example: with 1 template row and 3
                        // attribute rows, row 0 is reused and rows 1 and 2 come from CopyRow; with
                        // 3 template rows and 1 attribute row, only the first is kept. Inside the
                        // lambda, table.Values still means the old array, because the assignment
                        // runs only after ToArray has consumed the query.
                        table.Values = rows.Select((row, index) =>
                        {
                            // With no template row to copy, CopyRow returns null and the Where
                            // that follows drops that row.
                            var row_value = index < (table.Values?.Length ?? 0) ? table.Values[index] : CopyRow(template_row);
                            if (row_value?.Values != null && row.Attributes != null)
                            {
                                PopulateValues(row_value.Values, row.Attributes);
                            }
                            return row_value;
                        }).Where(row_value => row_value != null).ToArray();
                        break;
                    case StringValue text:
                        // Each value is formatted with the invariant culture; a null attribute
                        // list sets the template's values to null.
                        text.Values = attribute.Values?.Select(value => Convert.ToString(value, CultureInfo.InvariantCulture)).ToArray();
                        break;
                    case IntegerValue integer:
                        // Null and blank entries become null instead of failing conversion.
                        // Example: "12" gives 12, while "3.5" throws a FormatException, which
                        // reaches the caller.
                        integer.Values = attribute.Values?.Select(value => IsEmpty(value) ? (long?)null : Convert.ToInt64(value, CultureInfo.InvariantCulture)).ToArray();
                        break;
                    case RealValue real:
                        real.Values = attribute.Values?.Select(value => IsEmpty(value) ? (double?)null : Convert.ToDouble(value, CultureInfo.InvariantCulture)).ToArray();
                        break;
                    case DateValue date:
                        // Text is parsed with the invariant culture, so date strings must be in a
                        // form that culture reads.
                        date.Values = attribute.Values?.Select(value => IsEmpty(value) ? (DateTime?)null : Convert.ToDateTime(value, CultureInfo.InvariantCulture)).ToArray();
                        break;
                    case BooleanValue boolean:
                        // Convert.ToBoolean accepts "true" and "false" in any case; any other text
                        // throws.
                        boolean.Values = attribute.Values?.Select(value => IsEmpty(value) ? (bool?)null : Convert.ToBoolean(value, CultureInfo.InvariantCulture)).ToArray();
                        break;
                }
            }
        }

        /// <summary>
        /// Whitespace-only text counts as empty, so the typed cases store null for it instead of
        /// attempting a conversion.
        /// </summary>
        private static bool IsEmpty(object value) => value == null || (value is string text && string.IsNullOrWhiteSpace(text));

        /// <summary>
        /// Builds a blank row with the same description, key and value types as the template row,
        /// so that added set rows carry the template's attribute layout.
        /// </summary>
        private static WebServices.Cws.DocumentManagement.RowValue CopyRow(WebServices.Cws.DocumentManagement.RowValue template_row)
        {
            if (template_row == null)
            {
                return null;
            }

            return new WebServices.Cws.DocumentManagement.RowValue
            {
                Description = template_row.Description,
                Key = template_row.Key,
                Values = template_row.Values?.Select(value => (DataValue)Activator.CreateInstance(value.GetType())).Select((value, index) =>
                {
                    // Each new value takes the description and key of the template value at the
                    // same index; Activator needs a public parameterless constructor on every
                    // DataValue type involved.
                    value.Description = template_row.Values[index].Description;
                    value.Key = template_row.Values[index].Key;
                    return value;
                }).ToArray(),
            };
        }
    }
}
