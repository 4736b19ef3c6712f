/*
 * Extension helpers on a field context: one builds the text of the field's grid result from the
 * field configuration's delimiter, header and quoting settings. The other two read the stored
 * validation result to tell apart "not yet validated" and "validated with problems".
 */
using System;
using PriraTor.Kfis.Models.Extensions;

namespace PriraTor.Kfis.Contexts.Extensions
{
    public static class IKfiFieldContextExtensions
    {
        public static string GridFieldValue(this IKfiFieldContext field_context)
        {
            // This is used when specifying an index value for fields belonging to groups

            var field_configuration = field_context.FieldConfiguration;

            // The row separator starts empty and takes the configured row delimiter only when
            // removal is off; a null delimiter also leaves it empty.
            string output_text = string.Empty;
            if (!field_configuration.GridOutputRemoveRowDelimiters)
            {
                output_text = field_configuration.GridOutputRowDelimiter ?? string.Empty;
            }

            if (field_configuration.GridOutputRowsOnNewLine == true)
            {
                output_text += System.Environment.NewLine;
            }

            // Returns null when there is no grid result or no tables, not an empty string.
            return field_context.State.GridResult?.GridTables?.OutputText(output_text, field_configuration.GridOutputColumnDelimiter ?? string.Empty, field_configuration.GridOutputHeaderNames, field_configuration.GridQuoteOutput);
        }

        public static bool HasValidationError(this IKfiFieldContext field_context)
        {
            // A missing result is not an error; only a result holding at least one error or
            // warning counts.
            return field_context.State.ValidationResult != null && !field_context.State.ValidationResult.IsValid();
        }

        public static bool NeedsValidation(this IKfiFieldContext field_context)
        {
            // Null means validation has not run yet, which is different from having passed.
            return field_context.State.ValidationResult == null;
        }
    }
}
