/*
 * Describes a field by its position, configuration and state, with default methods that format its
 * grid result and read its validation status.
 */
using System;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;

namespace PriraTor.Kfis.Contexts;

public interface IKfiFieldContext
{
    int Index { get; }
    int Number { get; }
    KfiFieldConfiguration FieldConfiguration { get; }
    IProcessingFieldState State { get; }

    public string GridFieldValue()
    {
        var field = FieldConfiguration;
        // The row delimiter is empty when row delimiters are removed, and otherwise the configured
        // one, with null read as empty. A newline is then added when rows go on new lines, so ";"
        // kept with rows on new lines gives ";" followed by Environment.NewLine.
        var grid_output_row_delimiter = string.Empty;

        if (field.GridOutputRemoveRowDelimiters == false)
        {
            grid_output_row_delimiter = field.GridOutputRowDelimiter ?? string.Empty;
        }

        if (field.GridOutputRowsOnNewLine)
        {
            grid_output_row_delimiter += System.Environment.NewLine;
        }

        // Returns null when there is no grid result or no grid tables.
        return State.GridResult?.GridTables?.OutputText(grid_output_row_delimiter,
            field.GridOutputColumnDelimiter ?? string.Empty,
            field.GridOutputHeaderNames, field.GridQuoteOutput);
    }

    public bool HasValidationError()
    {
        // A field not yet validated reports no error here; NeedsValidation is what tells that case
        // apart.
        return State.ValidationResult != null && State.ValidationResult.IsValid == false;
    }

    public bool NeedsValidation()
    {
        return State.ValidationResult == null;
    }
}
