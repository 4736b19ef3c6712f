/*
 * Resolves field and group placeholders against the live KFI context state. GetValue reads the
 * leading type and the one-based number. F gives a field value, a grid summary or a database
 * column value. RC gives a recognition figure, and G or H within range give an empty value.
 * Out-of-range numbers and text that doesn't match return null. Column lookups use the field's own
 * query results and selected row.
 */
using System;
using System.Text.RegularExpressions;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Contexts.Extensions;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Kfis.Text.Placeholders;

public class KfiFieldPlaceholderHandler : IPlaceholderHandler
{
    private readonly IKfiContext _kfiContext;
    private readonly ILogger _logger;
    
    public KfiFieldPlaceholderHandler(IKfiContext kfi_context, ILogger logger)
    {
        _kfiContext = kfi_context;
        _logger = logger;

        // LogWarning defaults to the injected logger and can be replaced through init. The column
        // lookup below logs through _logger directly.
        LogWarning = s => logger.LogWarning(s);
    }
    
    public Action<string> LogWarning { get; init; }
    
    public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
    {
        // Z and V are not matched here, so those placeholders return null from this handler.
        var match = Regex.Match(uppercase_placeholder_text, "^(F|RC|G|H)([0-9]+)");

        if (match.Success)
        {
            var type = match.Groups[1].Value;
            var number = int.Parse(match.Groups[2].Value) - 1;

            switch (type)
            {
                case "F":
                    if (number < _kfiContext.Fields.Count)
                    {
                        var field = _kfiContext.Fields[number];
                        var field_config = _kfiContext.KfiConfiguration.Fields[number];

                        if (field_config.IsGrid)
                        {
                            // This captures the text after 'F<n>@' with any quotes removed, so
                            // 'F2@GT3' gives 'GT3'. Without an '@' part, the second alternative
                            // matches the whole text and substitutes an empty capture, which gives
                            // an empty string.
                            var grid_type = Regex.Replace(placeholder_text, @"^F[0-9]+@""?([^""]*)""?|.*()\)?$", "$1", RegexOptions.IgnoreCase);

                            if (string.IsNullOrWhiteSpace(grid_type))
                            {
                                // With no suffix, a grid field resolves to its combined grid
                                // value.
                                return new ReplaceResult { Value = field.GridFieldValue() };
                            }

                            // The leading letters name the grid item type, so 'gt3' gives 'GT'.
                            var grid_type_type = Regex.Replace(grid_type, "^([a-z]+).*$", "$1", RegexOptions.IgnoreCase).ToUpper();

                            // GTC needs no column number, so it is handled before any digits are
                            // parsed.
                            if (grid_type_type == "GTC")
                                return new ReplaceResult { Value = field.State.GridResult?.GridTables?.DataRowCount.ToString() };

                            // The digits after the letters give a one-based column, so 'GT3'
                            // becomes column index 2.
                            var column_number = int.Parse(Regex.Replace(grid_type, "^[a-z]+([0-9]+).*$", "$1", RegexOptions.IgnoreCase)) - 1;

                            if (grid_type_type == "GT")
                                return new ReplaceResult { Value = field.State.GridResult?.GridTables?.ColumnTotal(column_number) };

                            // Any other letter type ends in a syntax exception instead of a null
                            // result.
                            throw new PlaceholderSyntaxException($"Unable to replace placeholder '{placeholder_text}' as the grid item type '{grid_type_type}' is not valid for Field #{number + 1} {field_config.Name}");
                        }
                        else
                        {
                            // Check if placeholder contains additional DB column name suffix
                            // eg. [F1@DB_COLUMNNAME]
                            // where F1 is a 'DB Only' type Field
                            var db_column_name = Regex.Replace(placeholder_text, @"^F[0-9]+@""?([^""]*)""?|.*()\)?$", "$1", RegexOptions.IgnoreCase);

                            // A non-empty suffix selects a column from the field's query results
                            // at its selected row. Otherwise the plain field value is used, with
                            // null turned into an empty string.
                            if (!string.IsNullOrEmpty(db_column_name))
                                return KfiFieldDbColumnPlaceholderHandler.GetColumnPlaceholderValueFromDataTable(placeholder_text, field.Number, field.State.QueryResults, db_column_name, field.State.SelectedRow, s => _logger.LogWarning(s));

                            return new ReplaceResult { Value = field.State.FieldValue ?? string.Empty };
                        }
                    }
                    break;

                case "RC":
                    if (number < _kfiContext.Fields.Count)
                    {
                        var field = _kfiContext.Fields[number];

                        // BeltafenFind fields report how full the zone is instead of recognition
                        // confidence.
                        var value = _kfiContext.KfiConfiguration.Fields[number].RecognitionType != RecognitionTypes.BeltafenFind ? field.State.RecognitionConfidence : field.State.ZoneFillPercentage;

                        return new ReplaceResult { Value = value.ToString() };
                    }
                    break;

                case "G":
                    if (number < _kfiContext.Groups.Count)
                    {
                        // G only confirms that the group exists, and its value here is empty.
                        return ReplaceResult.Empty;
                    }
                    break;

                case "H":
                    if (number < _kfiContext.Groups.Count)
                    {
                        // H also only confirms that the group exists, and its value here is empty.
                        return ReplaceResult.Empty;
                    }

                    break;
            }
        }

        return null;
    }
}
