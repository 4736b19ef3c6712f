/*
 * Resolves field-level placeholders after recognition: F, Z, RC, G and H followed by a 1-based
 * number, plus expected-answer statistics and a field exception count. GetValue delegates to
 * GetValueCore, then flags values that contain line-ending tokens for another placeholder pass.
 * GetValueCore chooses a branch from an anchored regex and reads the matching FieldOutput or
 * GroupOutput, together with the configuration entry at the same position. It returns null for
 * text it does not handle and for numbers past the output lists. Suffixes after '@' select grid or
 * database-lookup values, and parenthesised suffixes supply separators for the G and H results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Data;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Formatting;

namespace PriraTor.Kfis.Placeholders
{
    public class KfiFieldOutputPlaceholderHandler : IPlaceholderHandler
    {
        private readonly KfiConfiguration _kfi;
        /// <summary>
        /// Group outputs, field outputs and the configuration's Fields and OmrGroups lists are all
        /// indexed by the same zero-based position.
        /// </summary>
        private readonly IReadOnlyList<GroupOutput> _groupOutputs;
        private readonly IReadOnlyList<FieldOutput> _fieldOutputs;
        /// <summary>
        /// When true, F values are left-aligned and padded to the field's configured MaxLength.
        /// </summary>
        private readonly bool _useFixedWidthFields;
        private readonly string _destinationFolder;
        private readonly ILogger _logger;

        public KfiFieldOutputPlaceholderHandler(KfiConfiguration kfi, IReadOnlyList<GroupOutput> group_outputs, IReadOnlyList<FieldOutput> field_outputs,
            bool use_fixed_width_fields, string destination_folder, ILogger logger)
        {
            _kfi = kfi ?? throw new ArgumentNullException(nameof(kfi));
            _groupOutputs = group_outputs ?? throw new ArgumentNullException(nameof(group_outputs));
            _fieldOutputs = field_outputs ?? throw new ArgumentNullException(nameof(field_outputs));
            _useFixedWidthFields = use_fixed_width_fields;
            _destinationFolder = destination_folder ?? throw new ArgumentNullException(nameof(destination_folder));
            _logger = logger;
        }

        /// <summary>
        /// Builds a handler over the same configuration, output lists, folder and logger; only the
        /// fixed-width flag differs.
        /// </summary>
        public KfiFieldOutputPlaceholderHandler Clone(bool use_fixed_width_fields)
        {
            return new KfiFieldOutputPlaceholderHandler(_kfi, _groupOutputs, _fieldOutputs, use_fixed_width_fields,
                _destinationFolder, _logger);
        }

        public ReplaceResult GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            // Workaround for <<Gn@@>> and <<Fn@@>> and <<Fn@"">> i.e. before removing the group data, if a field is being used as a DB Lookup
            // the new line tokens in the lookup value need to be replaced before the group data is evaluated
            var replace_result = GetValueCore(placeholder_text, uppercase_placeholder_text, _logger);
            // The copy keeps Value and PreventEscapingDoubleQuotes but forces
            // ValueContainsPlaceholders, so the line-ending tokens get replaced in a later pass.
            if (replace_result != null && LineEndingPlaceholderHandler.ContainsAny(replace_result.Value))
            {
                return new ReplaceResult
                {
                    Value = replace_result.Value,
                    PreventEscapingDoubleQuotes = replace_result.PreventEscapingDoubleQuotes,
                    ValueContainsPlaceholders = true
                };
            }

            return replace_result;
        }

        private ReplaceResult GetValueCore(string placeholder_text, string uppercase_placeholder_text, ILogger logger)
        {
            // Support both e.g. <<F1>> and <<F1@>> syntax
            var grid_placeholder_match = Regex.Match(uppercase_placeholder_text, @"^(F|RC|Z|G|H)([0-9]+)");
            if (grid_placeholder_match.Success)
            {
                var field_type = grid_placeholder_match.Groups[ 1 ].Value;

                var placeholder_number = int.Parse(grid_placeholder_match.Groups[2].Value);
                // Converts the 1-based placeholder number to a list index, so F1 reads index 0.
                var index = placeholder_number - 1;

                switch (field_type)
                {
                    case "F":
                        // Numbers past the field outputs jump to default and return null, leaving
                        // the placeholder to other handlers.
                        if (index >= _fieldOutputs.Count) goto default;

                        var field_output = _fieldOutputs[index];
                        var field_config = _kfi.Fields[index];
                        // The negative alignment pads on the right without truncating. With
                        // MaxLength 5, 'AB' becomes 'AB   ', and a longer value is written in
                        // full.
                        var format_string = _useFixedWidthFields ? $"{{0,{-field_config.MaxLength}}}" : "{0}";

                        var field_format = format_string;

                        if (field_config.IsGrid)
                        {
                            // Yields the text after 'F<n>@' with any surrounding double quotes
                            // removed, or an empty string when there is no '@'. For example,
                            // 'F1@GT2' gives 'GT2', 'F1@"Total"' gives 'Total', and 'F1' gives ''.
                            var grid_item_type = Regex.Replace(placeholder_text, @"^F[0-9]+@""?([^""]*)""?|.*()\)?$",
                                "$1", RegexOptions.IgnoreCase);
                            if (string.IsNullOrWhiteSpace(grid_item_type))
                            {
                                return new ReplaceResult
                                {
                                    Value = string.Format(field_format, field_output.OutputValue)
                                };
                            }

                            // Takes the leading letters of the grid suffix in upper case, so 'gt2'
                            // becomes 'GT'.
                            var grid_table_method = Regex.Replace(grid_item_type, @"^([a-z]+).*$", "$1",
                                RegexOptions.IgnoreCase).ToUpper();

                            // e.g. <<F1@GTC>> is the count of grid rows
                            if ("GTC" == grid_table_method)
                            {
                                return new ReplaceResult
                                {
                                    Value = string.Format(field_format, field_output.GridResult?.GridTables?.DataRowCount)
                                };
                            }

                            // Takes the digits after the letters and makes them zero-based, so
                            // 'GT2' selects column 1.
                            var field_column_number = int.Parse(Regex.Replace(grid_item_type, @"^[a-z]+([0-9]+).*$",
                                "$1", RegexOptions.IgnoreCase)) - 1;

                            // e.g. <<F1@GT1>> is the total of a grid column
                            if (grid_table_method == "GT")
                                return new ReplaceResult
                                {
                                    Value = string.Format(field_format,
                                        field_output.GridResult?.GridTables?.ColumnTotal(field_column_number))
                                };

                            // Any grid suffix other than GTC or GT<n> is rejected rather than
                            // treated as plain output.
                            throw new PlaceholderSyntaxException(
                                $"Unable to replace placeholder '{placeholder_text}' as the grid item type '{grid_table_method}' is not valid for Field #{placeholder_number} {field_config.Name}");
                        }

                        // Support e.g. <<F1@"Column Name">>
                        var db_lookup_column_name = Regex.Replace(placeholder_text, @"^F[0-9]+@""?([^""]*)""?|.*()\)?$", "$1",
                            RegexOptions.IgnoreCase);
                        // The same regex as the grid branch: a non-empty suffix such as
                        // 'F1@"Surname"' names a column in the field's query results.
                        if (!string.IsNullOrEmpty(db_lookup_column_name))
                        {
                            var query_results = field_output.QueryResults;
                            // A lookup needs at least one result row. A null result or zero rows
                            // falls through to the 'no database results' exception.
                            if (query_results != null && query_results.Rows.Count > 0)
                            {
                                var column_index = query_results.Columns.IndexOf(db_lookup_column_name);
                                if (-1 == column_index)
                                {
                                    throw new PlaceholderSyntaxException(
                                        $"Unable to replace placeholder '{placeholder_text}' as the column '{db_lookup_column_name}' was not found in the query results attached to Field #{placeholder_number} {field_config.Name}");
                                }

                                var selected_row_index = field_output.SelectedRow;
                                // SelectedRow must lie in the range 0 to Rows.Count - 1. With 3
                                // rows, SelectedRow 3 or -1 throws a message that includes '3
                                // rows'.
                                if (selected_row_index > -1 && selected_row_index < query_results.Rows.Count)
                                {
                                    return new ReplaceResult
                                    {
                                        Value = query_results.Rows[selected_row_index][column_index].ToNonNullString()
                                    };
                                }

                                throw new PlaceholderSyntaxException(
                                    $"Unable to replace placeholder '{placeholder_text}' as the row index '{selected_row_index}' is outside the range of the {Int32Formatting.PluraliseWithNumber(query_results.Rows.Count, "row")} returned in the query results attached to Field #{placeholder_number} {field_config.Name}");
                            }

                            throw new PlaceholderSyntaxException(
                                $"Unable to replace placeholder '{placeholder_text}' as the Field '{placeholder_number}' has no database results");
                        }

                        return new ReplaceResult
                        {
                            Value = string.Format(field_format, field_output.OutputValue)
                        };

                    case "Z":
                        // Z gives the zone image path: the folder resolved from the destination
                        // folder and the field's zone output path, combined with the field's zone
                        // file name.
                        if (index >= _fieldOutputs.Count) goto default;

                        return new ReplaceResult
                        {
                            Value =
                                PathUtil.Combine(new ZoneImageOutputFolderPathQuery(_destinationFolder, _kfi.Fields[index].ZoneImageOutputPath).Execute(),
                                    _fieldOutputs[index].ZoneFileName),
                            ValueContainsPlaceholders = _kfi.Fields[index].ZoneImageOutputPath?.Contains("<<") ?? false
                        };

                    case "RC":
                        if (index >= _fieldOutputs.Count) goto default;

                        // OMR fields report their zone fill percentage; all other recognition
                        // types report recognition confidence. Either value is formatted as text
                        // under the current culture.
                        var fill = _kfi.Fields[index].RecognitionType == RecognitionTypes.Omr
                            ? _fieldOutputs[index].ZoneFillPercentage
                            : _fieldOutputs[index].RecognitionConfidence;
                        return new ReplaceResult
                        {
                            Value = $"{fill}"
                        };
                    case "G":
                        if (index >= _groupOutputs.Count) goto default;

                        // Group members are 1-based field numbers, so member 4 reads
                        // _fieldOutputs[3]. A null output becomes an empty string, and a group
                        // with no members yields an empty list, which joins to ''.
                        var group_values = _kfi.OmrGroups[index].Members?.Select(field_number => _fieldOutputs[field_number - 1].OutputValue ?? string.Empty).ToList() ?? new List<string>();

                        var surround_in_quotes = false;
                        // The text after the 'G<n>' prefix becomes the separator once a leading
                        // '(' and a trailing ')' are removed. For example, 'G2(Q,)' gives 'Q,'.
                        var separator = placeholder_text.Substring(grid_placeholder_match.Value.Length).RemoveLeading("(",
                            StringComparison.Ordinal).RemoveTrailing(")", StringComparison.Ordinal);

                        // A leading Q (either case) quotes each value and sets
                        // PreventEscapingDoubleQuotes so the added quotes are kept as they are.
                        // 'G2(Q,)' joins values A and B as "A","B".
                        if (separator.StartsWith("Q", StringComparison.CurrentCultureIgnoreCase))
                        {
                            group_values = group_values.SurroundWithQuotes().ToList();
                            surround_in_quotes = true;
                            separator = separator.Substring(1);
                        }
                        else if (separator.StartsWith("U", StringComparison.CurrentCultureIgnoreCase))
                        {
                            separator = separator.Substring(1);
                        }

                        return new ReplaceResult
                        {
                            Value = string.Join(separator, group_values),
                            PreventEscapingDoubleQuotes = surround_in_quotes
                        };
                    case "H":
                        if (index >= _groupOutputs.Count) goto default;

                        // H follows the same separator rules as G but joins the group's hit values
                        // computed by GroupOutputQuery instead of every member's raw output.
                        var group_output_query = new GroupOutputQuery(_logger, _kfi, _kfi.OmrGroups[index],
                            _groupOutputs[index], _fieldOutputs);
                        var group_hit_values = group_output_query.GroupHitValues();

                        surround_in_quotes = false;
                        separator = placeholder_text.Substring(grid_placeholder_match.Value.Length).RemoveLeading("(",
                            StringComparison.Ordinal).RemoveTrailing(")", StringComparison.Ordinal);

                        if (separator.StartsWith("Q", StringComparison.CurrentCultureIgnoreCase))
                        {
                            group_hit_values = group_hit_values.SurroundWithQuotes().ToList();
                            surround_in_quotes = true;
                            separator = separator.Substring(1);
                        }
                        else if (separator.StartsWith("U", StringComparison.CurrentCultureIgnoreCase))
                        {
                            separator = separator.Substring(1);
                        }

                        return new ReplaceResult
                        {
                            Value = string.Join(separator, group_hit_values),
                            PreventEscapingDoubleQuotes = surround_in_quotes
                        };
                    default:
                        return null;
                }
            }
            else if (string.Equals(uppercase_placeholder_text, "FIELD_EXPECTED_ANSWER_STATS"))
            {
                return new ReplaceResult
                {
                    Value = GetExpectedFieldStatistics(_kfi, _fieldOutputs)
                };
            }
            else if (uppercase_placeholder_text.StartsWith("GROUP_EXPECTED_ANSWER_STATS"))
            {
                // Takes the text inside the parentheses as the separator, and a literal \t becomes
                // a tab. 'GROUP_EXPECTED_ANSWER_STATS(,)' gives ',', and a placeholder without
                // parentheses gives an empty separator.
                var field_separator = Regex.Replace(placeholder_text, @"^[^(]+\(?([^)]*)\)?$", "$1");
                return new ReplaceResult
                {
                    Value = GetExpectedGroupStatistics(_kfi, _groupOutputs, _fieldOutputs,
                        field_separator.Replace("\\t", "\t"), logger)
                };
            }

            if (string.Equals(uppercase_placeholder_text, "FIELDEXCEPTIONCOUNT"))
            {
                // Counts the field outputs whose FieldException flag is set.
                return new ReplaceResult
                {
                    Value = _fieldOutputs.Count(field => field.FieldException).ToString()
                };
            }

            return null;
        }

        /// <summary>
        /// Returns 'correct/configured' for groups that have an expected answer. Each group's hit
        /// values are joined with the given separator and compared case-sensitively with the
        /// expected answer string. For example, 3 of 4 configured groups matching gives '3/4', and
        /// no configured groups gives '0/0'.
        /// </summary>
        private static string GetExpectedGroupStatistics(KfiConfiguration kfi,
            IReadOnlyList<GroupOutput> group_outputs, IReadOnlyList<FieldOutput> field_outputs, string group_separator, ILogger logger)
        {
            var number_of_correct_group_answers = 0;
            var number_of_configured_group_answers = 0;
            for (var i = 0; i < kfi.OmrGroups.Count; i++)
            {
                var group = kfi.OmrGroups[i];

                if (!string.IsNullOrEmpty(group.ExpectedGroupAnswer))
                {
                    var group_output_query =
                        new GroupOutputQuery(logger, kfi, group, group_outputs[i], field_outputs);
                    var group_hit_values = group_output_query.GroupHitValues();

                    if (string.Join(group_separator, group_hit_values) == group.ExpectedGroupAnswer)
                    {
                        number_of_correct_group_answers++;
                    }

                    number_of_configured_group_answers++;
                }
            }

            return $"{number_of_correct_group_answers}/{number_of_configured_group_answers}";
        }

        /// <summary>
        /// Same 'correct/configured' format for fields that have an expected answer. Each field is
        /// compared by exact, case-sensitive equality of its output value, which is found through
        /// field.Index.
        /// </summary>
        private static string GetExpectedFieldStatistics(KfiConfiguration kfi, IReadOnlyList<FieldOutput> field_outputs)
        {
            var number_of_correct_field_answers = 0;
            var number_of_configured_field_answers = 0;
            foreach (var field in kfi.Fields)
            {
                if (!string.IsNullOrEmpty(field.ExpectedFieldAnswer))
                {
                    if (field_outputs[field.Index].OutputValue == field.ExpectedFieldAnswer)
                        number_of_correct_field_answers++;
                    number_of_configured_field_answers++;
                }
            }

            return $"{number_of_correct_field_answers}/{number_of_configured_field_answers}";
        }
    }
}
