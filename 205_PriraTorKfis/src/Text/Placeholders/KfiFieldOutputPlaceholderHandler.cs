/*
 * Resolves field and group placeholders against one set of field outputs, group outputs and the
 * configuration that produced them. GetValue passes each token to GetValueCore. That method reads
 * a letter prefix and a 1-based number, picks the field or OMR group at that position, and formats
 * one of these: its primary output, a grid total, a database column, a zone image path, a
 * confidence figure or a joined list of group values. Tokens with no numeric prefix are checked
 * against three named tokens. Configuration fields and groups are read at the same positions as
 * the output lists. Clone gives a copy that shares all of this state and differs only in
 * fixed-width padding.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using PriraTor.Collections.Extensions;
using PriraTor.Configuration.Models;
using PriraTor.Data;
using PriraTor.IO;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Formatting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Kfis.Text.Placeholders
{
    public class KfiFieldOutputPlaceholderHandler : IPlaceholderHandler
    {
        private readonly KfiConfiguration _kfi;
        private readonly IReadOnlyList<GroupOutput> _groupOutputs;
        private readonly IReadOnlyList<FieldOutput> _fieldOutputs;
        /// <summary>
        /// When true, primary field values are left-aligned and padded to the configured MaxLength
        /// of their field.
        /// </summary>
        private readonly bool _useFixedWidthFields;
        private readonly string _destinationFolder;
        private readonly ILogger? _logger;

        public KfiFieldOutputPlaceholderHandler(KfiConfiguration kfi, IReadOnlyList<GroupOutput> group_outputs,
            IReadOnlyList<FieldOutput> field_outputs, bool use_fixed_width_fields, string destination_folder, ILogger? logger)
        {
            _kfi = kfi ?? throw new ArgumentNullException(nameof(kfi));
            _groupOutputs = group_outputs ?? throw new ArgumentNullException(nameof(group_outputs));
            _fieldOutputs = field_outputs ?? throw new ArgumentNullException(nameof(field_outputs));
            _useFixedWidthFields = use_fixed_width_fields;
            _destinationFolder = destination_folder ?? throw new ArgumentNullException(nameof(destination_folder));
            _logger = logger;
        }

        /// <summary>
        /// The copy reuses the same configuration, output lists, folder and logger, and changes
        /// only whether F values are padded.
        /// </summary>
        public KfiFieldOutputPlaceholderHandler Clone(bool use_fixed_width_fields)
        {
            return new KfiFieldOutputPlaceholderHandler(_kfi, _groupOutputs, _fieldOutputs, use_fixed_width_fields,
                _destinationFolder, _logger);
        }

        public ReplaceResult? GetValue(string placeholder_text, string uppercase_placeholder_text)
        {
            ReplaceResult? result = GetValueCore(placeholder_text, uppercase_placeholder_text, _logger);
            // When ContainsAny from LineEndingPlaceholderHandler finds a match in the value, a new
            // result carries the same value and quote flag and is marked as still holding
            // placeholders.
            if (result != null && LineEndingPlaceholderHandler.ContainsAny(result.Value))
            {
                return new ReplaceResult
                {
                    Value = result.Value,
                    PreventEscapingDoubleQuotes = result.PreventEscapingDoubleQuotes,
                    ValueContainsPlaceholders = true
                };
            }

            return result;
        }

        private ReplaceResult? GetValueCore(string placeholder_text, string uppercase_placeholder_text, ILogger? logger)
        {
            // The pattern is anchored only at the start, so F3@"NAME" or G2(;) match on their
            // prefix, and the rest is read from placeholder_text below. Digits must follow the
            // letters directly, so named tokens such as FIELDEXCEPTIONCOUNT fail this match and
            // reach the else branch.
            Match match = Regex.Match(uppercase_placeholder_text, "^(F|RC|Z|G|H)([0-9]+)");

            if (match.Success)
            {
                string placeholder_type = match.Groups[1].Value;
                // The 1-based number becomes a list index, so F3 reads index 2.
                int index = int.Parse(match.Groups[2].Value) - 1;

                switch (placeholder_type)
                {
                    case "F":
                        // A number past the last field output leaves the switch and the method
                        // returns null.
                        if (index < _fieldOutputs.Count)
                        {
                            FieldOutput field_output = _fieldOutputs[index];
                            KfiFieldConfiguration kfi_field = _kfi.Fields[index];
                            // With fixed width on and a MaxLength of 8, this builds the format
                            // {0,-8}. That format left-aligns the value and pads it to 8
                            // characters, and longer values are not cut.
                            string placeholder = _useFixedWidthFields ? string.Format("{{0,{0}}}", -kfi_field.MaxLength) : "{0}";

                            if (kfi_field.IsGrid)
                            {
                                // <<F1>> or <<F1()>> is the field's primary output.
                                // <<F1@"...">> is the grid output indicated by the value in the brackets.
                                string grid_type = Regex.Replace(placeholder_text, "^F[0-9]+@\"?([^\"]*)\"?|.*()\\)?$", "$1",
                                    RegexOptions.IgnoreCase);

                                // Empty or whitespace-only text selects the primary OutputValue,
                                // with the same padding.
                                if (string.IsNullOrWhiteSpace(grid_type))
                                {
                                    return new ReplaceResult { Value = string.Format(placeholder, field_output.OutputValue) };
                                }

                                // Only the leading letters are kept, uppercased, so gt12 becomes
                                // GT.
                                string grid_type_upper = Regex.Replace(grid_type, "^([a-z]+).*$", "$1", RegexOptions.IgnoreCase).ToUpper();

                                if (grid_type_upper == "GTC")
                                {
                                    // <<F1@"GTC">> is the grid's row count.
                                    return new ReplaceResult
                                    { Value = string.Format(placeholder, field_output.GridResult?.GridTables?.DataRowCount) };
                                }

                                // The digits after the letters are made 0-based, so GT3 gives
                                // column index 2.
                                int grid_column_index = int.Parse(
                                    Regex.Replace(grid_type, "^[a-z]+([0-9]+).*$", "$1", RegexOptions.IgnoreCase)) - 1;

                                if (grid_type_upper == "GT")
                                {
                                    // <<F1@"GT1">> etc is the grid's column total for the given 1-based column index.
                                    return new ReplaceResult
                                    { Value = string.Format(placeholder, field_output.GridResult?.GridTables?.ColumnTotal(grid_column_index)) };
                                }

                                // Any other letter prefix on a grid field throws a syntax
                                // exception instead of returning null.
                                throw new PlaceholderSyntaxException($"Unable to replace placeholder '{placeholder_text}' as the grid item type '{grid_type_upper}' is not valid for Field #{index + 1} {kfi_field.Name}");
                            }

                            // <<F1@"COLUMN">> is a value returned from this field's selected database row (by column name).
                            // No arg = the field's primary OutputValue.
                            string column_name = Regex.Replace(placeholder_text, "^F[0-9]+@\"?([^\"]*)\"?|.*()\\)?$", "$1",
                                RegexOptions.IgnoreCase);

                            if (!string.IsNullOrEmpty(column_name))
                            {
                                // A named column needs a non-empty result table, a column of that
                                // name and a SelectedRow inside the row range. Each missing piece
                                // throws a syntax exception that names the field.
                                DataTable? query_results = field_output.QueryResults;
                                if (query_results == null || query_results.Rows.Count == 0)
                                {
                                    throw new PlaceholderSyntaxException(
                                        $"Unable to replace placeholder '{placeholder_text}' as the Field '{index + 1}' has no database results");
                                }

                                int column_index = query_results.Columns.IndexOf(column_name);
                                if (column_index == -1)
                                {
                                    throw new PlaceholderSyntaxException(
                                        $"Unable to replace placeholder '{placeholder_text}' as the column '{column_name}' was not found in the query results attached to Field #{index + 1} {kfi_field.Name}");
                                }

                                int row_index = field_output.SelectedRow;
                                if (row_index < 0 || row_index >= query_results.Rows.Count)
                                {
                                    throw new PlaceholderSyntaxException(
                                        $"Unable to replace placeholder '{placeholder_text}' as the row index '{row_index}' is outside the range of the {query_results.Rows.Count.PluraliseWithNumber("row", "", "s")} returned in the query results attached to Field #{index + 1} {kfi_field.Name}");
                                }

                                // Column values are returned without the fixed-width padding that
                                // the primary output gets.
                                return new ReplaceResult { Value = query_results.Rows[row_index][column_index].ToNonNullString() };
                            }

                            return new ReplaceResult { Value = string.Format(placeholder, field_output.OutputValue) };
                        }

                        break;

                    case "Z":
                        if (index < _fieldOutputs.Count)
                        {
                            // The folder is built from the destination folder and the field's zone
                            // image output path, then joined with the zone file name. If that
                            // configured path contains << the result is marked as holding
                            // placeholders, and a null path counts as not containing it.
                            return new ReplaceResult
                            {
                                Value = PathUtil.Combine(
                                    new ZoneImageOutputFolderPathQuery(_destinationFolder, _kfi.Fields[index].ZoneImageOutputPath).Execute(),
                                    _fieldOutputs[index].ZoneFileName),
                                ValueContainsPlaceholders = _kfi.Fields[index].ZoneImageOutputPath?.Contains("<<") ?? false
                            };
                        }

                        break;

                    // recognition confidence, or the zone fill percentage for grid fields
                    case "RC":
                        if (index < _fieldOutputs.Count)
                        {
                            // Grid recognition reports the zone fill percentage and other types
                            // report recognition confidence. decimal.ToString uses the current
                            // culture.
                            decimal fill_percentage = _kfi.Fields[index].RecognitionType == RecognitionTypes.Grid
                                ? _fieldOutputs[index].ZoneFillPercentage
                                : _fieldOutputs[index].RecognitionConfidence;
                            return new ReplaceResult { Value = fill_percentage.ToString() };
                        }

                        break;

                    case "G":
                        // The bound is checked against the group outputs, while the values come
                        // from the configured OMR group at the same index.
                        if (index < _groupOutputs.Count)
                        {
                            // Members holds 1-based field numbers, so members 4 and 5 read outputs
                            // 3 and 4. Null members give an empty list and so an empty value, and
                            // a null OutputValue becomes an empty string.
                            List<string> outputs = (_kfi.OmrGroups[index].Members ?? new List<int>())
                                .Select(field_number => _fieldOutputs[field_number - 1].OutputValue ?? string.Empty).ToList();
                            bool quotes = false;
                            // The delimiter text is the original placeholder text after the
                            // matched prefix, such as (Q;) in G2(Q;), passed through RemoveLeading
                            // and RemoveTrailing with the brackets.
                            string delimiter = placeholder_text.Substring(match.Value.Length)
                                .RemoveLeading("(", StringComparison.Ordinal)
                                .RemoveTrailing(")", StringComparison.Ordinal);
                            // A leading Q, in either case, sends the values through
                            // SurroundWithQuotes with a double quote, drops the Q and sets
                            // PreventEscapingDoubleQuotes, so Q; joins the quoted values with ;. A
                            // leading U only drops the letter, so UQ joins with a literal Q.
                            if (delimiter.StartsWith("Q", StringComparison.CurrentCultureIgnoreCase))
                            {
                                outputs = outputs.SurroundWithQuotes("\"").ToList();
                                quotes = true;
                                delimiter = delimiter.Substring(1);
                            }
                            else if (delimiter.StartsWith("U", StringComparison.CurrentCultureIgnoreCase))
                            {
                                delimiter = delimiter.Substring(1);
                            }

                            return new ReplaceResult { Value = string.Join(delimiter, outputs), PreventEscapingDoubleQuotes = quotes };
                        }

                        break;

                    case "H":
                        if (index < _groupOutputs.Count)
                        {
                            // The delimiter rules are the same as for G, but the values come from
                            // GroupHitValues. That query is built from the group's configuration,
                            // its group output and all field outputs.
                            GroupOutputQuery query =
                                new GroupOutputQuery(_logger!, _kfi, _kfi.OmrGroups[index], _groupOutputs[index], _fieldOutputs);
                            List<string> outputs = query.GroupHitValues();
                            bool quotes = false;
                            string delimiter = placeholder_text.Substring(match.Value.Length)
                                .RemoveLeading("(", StringComparison.Ordinal)
                                .RemoveTrailing(")", StringComparison.Ordinal);
                            if (delimiter.StartsWith("Q", StringComparison.CurrentCultureIgnoreCase))
                            {
                                outputs = outputs.SurroundWithQuotes("\"").ToList();
                                quotes = true;
                                delimiter = delimiter.Substring(1);
                            }
                            else if (delimiter.StartsWith("U", StringComparison.CurrentCultureIgnoreCase))
                            {
                                delimiter = delimiter.Substring(1);
                            }

                            return new ReplaceResult { Value = string.Join(delimiter, outputs), PreventEscapingDoubleQuotes = quotes };
                        }

                        break;
                }
            }
            else
            {
                if (string.Equals(uppercase_placeholder_text, "FIELD_EXPECTED_ANSWER_STATS"))
                {
                    return new ReplaceResult { Value = GetExpectedFieldStatistics(_kfi, _fieldOutputs) };
                }
                
                if (uppercase_placeholder_text.StartsWith("GROUP_EXPECTED_ANSWER_STATS"))
                {
                    // The text inside the brackets becomes the separator, and a literal
                    // backslash-t turns into a tab. GROUP_EXPECTED_ANSWER_STATS(\t) joins with a
                    // tab, and a token with no brackets gives an empty separator.
                    string group_separator = Regex.Replace(placeholder_text, "^[^(]+\\(?([^)]*)\\)?$", "$1")
                        .Replace("\\t", "\t");
                    return new ReplaceResult { Value = GetExpectedGroupStatistics(_kfi, _groupOutputs, _fieldOutputs, group_separator, logger) };
                }
                
                if (string.Equals(uppercase_placeholder_text, "FIELDEXCEPTIONCOUNT"))
                {
                    return new ReplaceResult
                    {
                        Value = _fieldOutputs.Count(field => field.FieldException).ToString()
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Only OMR groups with an expected answer are counted, and the group at each index is
        /// paired with the group output at the same index. Each group's hit values are joined with
        /// the separator, unquoted, and compared to the expected answer by exact, case-sensitive
        /// string equality. With three groups configured and two matching, the result is 2/3, and
        /// with none configured it is 0/0.
        /// </summary>
        private static string GetExpectedGroupStatistics(
            KfiConfiguration kfi,
            IReadOnlyList<GroupOutput> group_outputs,
            IReadOnlyList<FieldOutput> field_outputs,
            string group_separator,
            ILogger? logger)
        {
            int totalCounter = 0;
            int correctCounter = 0;
            
            for (int groupIndex = 0; groupIndex < kfi.OmrGroups.Count; ++groupIndex)
            {
                KfiOmrGroupConfiguration kfiOmrGroup = kfi.OmrGroups[groupIndex];

                if (!string.IsNullOrEmpty(kfiOmrGroup.ExpectedGroupAnswer))
                {
                    GroupOutputQuery query =
                        new GroupOutputQuery(logger!, kfi, kfiOmrGroup, group_outputs[groupIndex], field_outputs);
                
                    List<string> outputs = query.GroupHitValues();
                    
                    string answer = string.Join(group_separator, outputs);
                    if (answer == kfiOmrGroup.ExpectedGroupAnswer)
                    {
                        correctCounter++;
                    }

                    totalCounter++;
                }
            }
            
            return $"{correctCounter}/{totalCounter}";
        }
        
        /// <summary>
        /// Fields with an expected answer are checked by exact string equality of their
        /// OutputValue. The output is looked up by the field's Index property, not by its position
        /// in the list. The result uses the same correct/total form as the group statistics.
        /// </summary>
        private static string GetExpectedFieldStatistics(
            KfiConfiguration kfi,
            IReadOnlyList<FieldOutput> field_outputs)
        {
            int totalCounter = 0;
            int correctCounter = 0;

            foreach (KfiFieldConfiguration kfiField in kfi.Fields)
            {
                if (!string.IsNullOrEmpty(kfiField.ExpectedFieldAnswer))
                {
                    if (field_outputs[kfiField.Index].OutputValue == kfiField.ExpectedFieldAnswer)
                    {
                        correctCounter++;
                    }

                    totalCounter++;
                }
            }
            
            return $"{correctCounter}/{totalCounter}";
        }
    }
}
