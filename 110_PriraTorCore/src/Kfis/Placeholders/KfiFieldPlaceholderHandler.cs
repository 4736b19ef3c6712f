/*
 * Resolves F, RC, G and H placeholders with a 1-based index against a live KFI context. For F on a
 * grid field, GetValue returns the grid value, a data row count, or a column total. For F on other
 * fields, it returns either a database cell (by delegating to KfiFieldDbColumnPlaceholderHandler's
 * lookup) or the field's own value. RC returns zone fill for OMR fields and recognition confidence
 * otherwise. G and H in range resolve to an empty result. Text that doesn't match, or an index
 * beyond the collection, returns null.
 */
using System;
using PriraTor.Core.AutoSearchQueue.Placeholders;
using Microsoft.Extensions.Logging;
using PriraTor.Placeholders;
using PriraTor.Kfis.Contexts;
using PriraTor.Configuration.Models;
using Interfaces;
using System.Text.RegularExpressions;

namespace PriraTor.Core.Kfis.Placeholders;

/// <summary>
/// Support for replacing standard Field Editor placeholders (eg. {F1}).
/// Requires an active KFI context to be available.
/// </summary>
public class KfiFieldPlaceholderHandler : IPlaceholderHandler
{
    private readonly IKfiContext _kfiContext;
    private readonly ILogger _logger;

    public KfiFieldPlaceholderHandler(IKfiContext kfi_context, ILogger logger)
    {
        _kfiContext = kfi_context;
        _logger = logger;
        // Because LogWarning is init-only, an object initializer can replace this default, since
        // initializers run after the constructor.
        LogWarning = s => logger.LogWarning(s);
    }

    public Action<string> LogWarning { get; init; }

    public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        // UPPERCASE versions of the placeholders for case-insensitive comparison
        var match = Regex.Match(uppercase_placeholder_text, @"^(F|RC|G|H)([0-9]+)");
        // The regex anchors only the start, so "F2@NAME" also matches with type "F" and number
        // "2".
        if (match.Success)
        {
            var type = match.Groups[1].Value;
            var index_integer = int.Parse(match.Groups[2].Value);
            // Placeholder numbers are 1-based, so "F1" refers to Fields[0].
            var index_offsetted = index_integer - 1;
            switch (type)
            {
                case "F":
                    if (index_offsetted < _kfiContext.Fields.Count)
                    {
                        var field = _kfiContext.Fields[index_offsetted];
                        // Field state and configuration are taken from the same index.
                        var field_configuration = _kfiContext.KfiConfiguration.Fields[index_offsetted];

                        // Handle the grid value as a special case. The database columns are not available here.
                        if (field_configuration.IsGrid)
                        {
                            // Indicates type of grid item to return
                            // Check if there is some text after {F#@
                            string grid_reference_type = Regex.Replace(
                                placeholder_text,
                                @"^F[0-9]+@""?([^""]*)""?|.*()\)?$",
                                "$1",
                                RegexOptions.IgnoreCase);

                            // Return the grid value without an item type
                            if (string.IsNullOrWhiteSpace(grid_reference_type))
                            {
                                // The regex above reduces "F<n>@\"xyz\"" to xyz. Text without an
                                // "@" after the number, such as "F2", reduces to an empty string,
                                // so a plain grid placeholder returns the whole grid value.
                                return new ReplaceResult
                                {
                                    Value = field.GridFieldValue()
                                };
                            }

                            // Check whether the grid item type is GTC or GT
                            string grid_item_type = Regex.Replace(
                                grid_reference_type,
                                @"^([a-z]+).*$",
                                "$1",
                                RegexOptions.IgnoreCase).ToUpper();

                            // "GTC" is checked before the column number is parsed, so it needs no
                            // digits. If there is no grid result, the "?." chain gives a null
                            // Value.
                            if (grid_item_type == "GTC")
                            {
                                return new ReplaceResult
                                {
                                    Value = field.State.GridResult?.GridTables?.DataRowCount.ToString()
                                };
                            }

                            // Extract the column index from the grid item type
                            int grid_column_index = int.Parse(Regex.Replace(
                                grid_reference_type,
                                @"^[a-z]+([0-9]+).*$",
                                "$1",
                                RegexOptions.IgnoreCase)) - 1;

                            // For "GT3" the parsed column index is 3 - 1 = 2. If no digits follow
                            // the letters, the replace leaves the text unchanged and int.Parse
                            // throws a FormatException before this point.
                            if (grid_item_type == "GT")
                            {
                                return new ReplaceResult
                                {
                                    Value = field.State.GridResult?.GridTables?.ColumnTotal(grid_column_index)
                                };
                            }
                            // Any item type other than GTC or GT is a syntax error, not a null or
                            // empty result.
                            throw new PlaceholderSyntaxException($"Unable to replace placeholder '{placeholder_text}' as the grid item type '{grid_item_type}' is not valid for Field #{index_offsetted + 1} {field_configuration.Name}");
                        }
                        else
                        {
                            // Check if this is a database value reference
                            string db_column_reference = Regex.Replace(
                                placeholder_text,
                                @"^F[0-9]+@""?([^""]*)""?|.*()\)?$",
                                "$1",
                                RegexOptions.IgnoreCase);

                            // The same regex as for grids gives, for example, "Total" from
                            // "F2@\"Total\"", or an empty string for "F2".
                            if (!string.IsNullOrEmpty(db_column_reference))
                            {
                                // The column is looked up in the field's query results at the
                                // field's currently selected row. Lookup failures return an empty
                                // result and log a warning.
                                return KfiFieldDbColumnPlaceholderHandler.GetColumnPlaceholderValueFromDataTable(
                                    placeholder_text,
                                    field.Number,
                                    field.State.QueryResults,
                                    db_column_reference,
                                    field.State.SelectedRow,
                                    s => _logger.LogWarning(s));
                            }
                            else
                            {
                                // Return the actual value of the field
                                return new ReplaceResult
                                {
                                    Value = field.State.FieldValue ?? string.Empty
                                };
                            }
                        }
                    }
                    break;

                case "RC":
                    if (index_offsetted < _kfiContext.Fields.Count)
                    {
                        // The configured recognition type decides which measurement is used.
                        var field_type = _kfiContext.KfiConfiguration.Fields[index_offsetted].RecognitionType;

                        // Return the zone fill percentage
                        decimal zone_fill = (field_type == RecognitionTypes.Omr)
                            ? _kfiContext.Fields[index_offsetted].State.ZoneFillPercentage
                            : _kfiContext.Fields[index_offsetted].State.RecognitionConfidence;
                        
                        // The decimal is formatted with the current culture's default ToString.
                        return new ReplaceResult
                        {
                            Value = zone_fill.ToString()
                        };
                    }
                    break;

                case "G":
                    if (index_offsetted < _kfiContext.Groups.Count)
                    {
                        // Group placeholders in range are recognised but always resolve to an
                        // empty result here.
                        return ReplaceResult.Empty;
                    }
                    break;

                case "H":
                    if (index_offsetted < _kfiContext.Groups.Count)
                    {
                        return ReplaceResult.Empty;
                    }
                    break;
            }
        }

        // Unmatched text, unknown types and out-of-range indexes all end here.
        return null;
    }
}
