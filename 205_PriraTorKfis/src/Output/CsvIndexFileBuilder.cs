/*
 * Writes a CSV index file for one KFI, either in a custom layout built from configured header,
 * data, line-items and footer format strings, or in a default layout appended to the target.
 * Output picks the path from UseCustomFormat. In the custom path each section's format is first
 * adjusted by PrepareCsvFormat and then filled in by the placeholder replacer; the data and
 * line-items sections use clones that also carry field-output and row handlers. If the target
 * already exists, its old records between header and footer are kept, a new record count is
 * registered, and any section using a COUNT placeholder is rendered again before the whole file is
 * rewritten.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FluentResults;
using PriraTor.Configuration.Models;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Placeholders;
using PriraTor.Placeholders;
using PriraTor.IO;
using PriraTor.LineItems;
using PriraTor.LineItems.Placeholders;
using Microsoft.Extensions.Logging;
using PriraTor.Collections.Extensions;
using PriraTor.Primitives;
using PriraTor.Primitives.Extensions;
using PriraTor.Primitives.Formatting;

namespace PriraTor.Kfis.Output
{
    public class CsvIndexFileBuilder : IIndexFileBuilder
    {
        private readonly KfiConfiguration _kfiConfiguration;
        private readonly KfiIndexFileConfiguration _indexFileConfiguration;
        private readonly string _targetPath;
        private readonly PlaceholderReplacer _placeholderReplacer;
        private readonly KfiFieldOutputPlaceholderHandler _kfiFieldOutputPlaceholderHandler;
        private readonly IReadOnlyList<FieldOutput> _fieldOutputs;
        private readonly ILogger _logger;

        public CsvIndexFileBuilder(
            KfiConfiguration kfi, 
            KfiIndexFileConfiguration index_file, 
            string target_path, 
            PlaceholderReplacer placeholder_replacer, 
            KfiFieldOutputPlaceholderHandler kfi_field_output_placeholder_handler, 
            IReadOnlyList<FieldOutput> field_outputs, 
            ILogger logger)
        {
            _kfiConfiguration = kfi;
            _indexFileConfiguration = index_file;
            _targetPath = target_path;
            // Output registers handlers on this clone, not on the replacer that was passed in.
            _placeholderReplacer = placeholder_replacer.Clone();
            _kfiFieldOutputPlaceholderHandler = kfi_field_output_placeholder_handler;
            _fieldOutputs = field_outputs;
            _logger = logger;
        }

        public Result Output()
        {
            // An unmapped encoding throws here, before any file is read or written.
            var encoding = MapEncoding(_indexFileConfiguration.TextEncoding);

            if (_indexFileConfiguration.UseCustomFormat)
            {
                // Starts the record count at 1, assuming this is the only record; it is registered
                // again below when the target file already holds records.
                _placeholderReplacer.RegisterHandler(new KfiRecordCountPlaceholderHandler(1));
                // Header and line-items rows are escaped with PlaceholderEscapes.DoubleQuotes only
                // when CsvApplyQuotes is set; otherwise the replaced value is used as it is.
                Func<ReplaceResult, string> outputProcessor = _indexFileConfiguration.CsvApplyQuotes ? PlaceholderEscapes.DoubleQuotes : result => result.Value;

                string? headerFormat = null;
                var headerLines = Array.Empty<string>();
                if (_indexFileConfiguration.CsvOutputHeader)
                {
                    headerFormat =
                        PrepareCsvFormat(_indexFileConfiguration.CsvHeaderFormat ?? string.Empty,
                            _kfiConfiguration,
                            _indexFileConfiguration);
                    // The header is kept as separate lines because its line count decides how many
                    // leading lines of an existing file are treated as the old header.
                    headerLines = _placeholderReplacer.Replace(headerFormat, outputProcessor)
                        .SplitLines();
                }

                string? dataFormat = null;
                var dataLines = Array.Empty<string>();
                if (_indexFileConfiguration.CsvOutputData)
                {
                    // Only the data section's clone gets the field-output handler, cloned with the
                    // fixed-width setting, so field values are not filled in for the header or
                    // footer.
                    var replacer = _placeholderReplacer.Clone();
                    replacer.RegisterHandler(_kfiFieldOutputPlaceholderHandler.Clone(_indexFileConfiguration
                        .CsvFixedWidth));
                    dataFormat = PrepareCsvFormat(_indexFileConfiguration.CsvDataFormat ?? string.Empty,
                        _kfiConfiguration, _indexFileConfiguration);
                    dataLines = replacer.Replace(dataFormat)
                        .SplitLines();
                }

                var lineItemsLines = new List<string>();
                if (_indexFileConfiguration.CsvOutputLineItems)
                {
                    // CsvLineItemsItem is a zero-based position among grid fields only: with the
                    // value 1, the second grid field in configuration order is used, and null
                    // results if there are fewer grid fields.
                    var lineItemsField = _kfiConfiguration.Fields.Cast<KfiFieldConfiguration>()
                        .Where(f => f.IsGrid)
                        .Skip(_indexFileConfiguration.CsvLineItemsItem)
                        .FirstOrDefault();

                    // we have the field
                    if (lineItemsField != null)
                    {
                        // Field outputs are looked up by the field's Index, so the list is
                        // expected to line up with field indexes.
                        var lineItemsFieldOutput = _fieldOutputs[lineItemsField.Index];

                        if (lineItemsFieldOutput.GridResult != null)
                        {
                            var replacer = _placeholderReplacer.Clone();
                            replacer.RegisterHandler(_kfiFieldOutputPlaceholderHandler.Clone(
                                _indexFileConfiguration.CsvFixedWidth));

                            var lineItemsInputDocument =
                                lineItemsFieldOutput.GridResult.GridTables?.Primary?.InputDocument;
                            if (lineItemsInputDocument != null)
                            {
                                replacer.RegisterHandler(
                                    new LineItemsInputDocumentPlaceholderHandler(lineItemsInputDocument.Name));
                            }

                            var lineItemsOutputDocument =
                                lineItemsFieldOutput.GridResult.GridTables?.Primary?.OutputDocument;
                            if (lineItemsOutputDocument != null)
                            {
                                replacer.RegisterHandler(
                                    new LineItemsOutputDocumentPlaceholderHandler(lineItemsOutputDocument.Name));
                            }

                            var lineItemsFormat = PrepareCsvFormat(
                                _indexFileConfiguration.CsvLineItemsFormat ?? string.Empty,
                                _kfiConfiguration,
                                _indexFileConfiguration);

                            // A missing GridTables gives an empty grid, so no line-items lines are
                            // produced.
                            var lineItemsData = lineItemsFieldOutput.GridResult.GridTables?.OutputData()
                                                ?? new Grid<string>();
                            for (int r = 0; r < lineItemsData.RowCount; r++)
                            {
                                // Each row gets a fresh clone carrying a row handler with the row
                                // number, an empty header array and that row's cells; one row may
                                // render to several lines.
                                var header_replacer = replacer.Clone()
                                    .RegisterHandler(
                                        new LineItemsRowPlaceholderHandler(r, Array.Empty<string>(), lineItemsData.Row(r).ToArray())
                                    );
                                lineItemsLines.AddRange(
                                    header_replacer.Replace(lineItemsFormat, outputProcessor)
                                        .SplitLines()
                                );
                            }
                        }
                        else
                        {
                            // The field number is logged one-based, so Index 0 shows as field #1.
                            _logger.LogInformation("Skipping output data for the empty line items field #{Number} '{Name}' for the KFI '{KfiName}'",
                                lineItemsField.Index + 1, lineItemsField.Name, _kfiConfiguration.Name);
                        }
                    }
                    else
                    {
                        var fieldCount = _kfiConfiguration.Fields.Cast<KfiFieldConfiguration>().Count(f => f.IsGrid);
                        // The position is shown one-based with an ordinal suffix, e.g. a
                        // CsvLineItemsItem of 2 appears as the 3rd line items field.
                        _logger.LogWarning($"Unable to output data for the {Int32Formatting.WithOrdinalSuffix(_indexFileConfiguration.CsvLineItemsItem + 1)} line items field for the KFI '{_kfiConfiguration.Name}' as there are {fieldCount} grid fields configured");
                    }
                }

                string? footerFormat = null;
                var footerLines = Array.Empty<string>();
                if (_indexFileConfiguration.CsvOutputFooter)
                {
                    footerFormat =
                        PrepareCsvFormat(_indexFileConfiguration.CsvFooterFormat ?? string.Empty,
                            _kfiConfiguration, _indexFileConfiguration);
                    footerLines = _placeholderReplacer.Replace(footerFormat)
                        .SplitLines();
                }

                IEnumerable<string> existing_recorded_lines;
                if (File.Exists(_targetPath))
                {
                    // The existing file is read with Encoding.Default, whatever encoding is
                    // configured for writing.
                    var currentLines = File.ReadAllLines(_targetPath, Encoding.Default);
                    var headerLinesCount = headerLines.Length;
                    var footerLinesCount = footerLines.Length;
                    var existingLinesCount = currentLines.Length - (headerLinesCount + footerLinesCount);

                    existing_recorded_lines = currentLines.Skip(headerLinesCount)
                        .Take(existingLinesCount)
                        .ToList();
                    
                    // The record count handler is registered again so that sections rendered after
                    // this point see the existing records plus this one.
                    _placeholderReplacer.RegisterHandler(new KfiRecordCountPlaceholderHandler(existingLinesCount + 1));

                    // Update the changed settings its required if it uses the placeholder
                    if (UsesRecordCountPlaceholder(headerFormat))
                    {
                        headerLines = _placeholderReplacer.Replace(headerFormat, outputProcessor)
                            .SplitLines();
                    }
                    // The data section is rendered again with a new clone because the earlier one
                    // was built before the count changed; line-items lines are not rendered again.
                    if (UsesRecordCountPlaceholder(dataFormat))
                    {
                        var replacer = _placeholderReplacer.Clone();
                        replacer.RegisterHandler(_kfiFieldOutputPlaceholderHandler.Clone(_indexFileConfiguration
                            .CsvFixedWidth));
                        dataLines = replacer.Replace(dataFormat)
                            .SplitLines();
                    }
                    if (UsesRecordCountPlaceholder(footerFormat))
                    {
                        footerLines = _placeholderReplacer.Replace(footerFormat)
                            .SplitLines();
                    }
                }
                else
                {
                    existing_recorded_lines = new List<string>();
                }

                // Lines are ordered as header, kept records, new data, line items, then footer.
                var allLines = headerLines.Concat(existing_recorded_lines)
                    .Concat(dataLines)
                    .Concat(lineItemsLines)
                    .Concat(footerLines);

                // IndexOf gives the position only for logging; a configuration not in the list
                // logs as number 0.
                var indexFileNumber = _kfiConfiguration.IndexFiles.IndexOf(_indexFileConfiguration);
                _logger.LogInformation("Outputting Custom CSV for index file {number} '{path:l}'",
                    indexFileNumber + 1, _targetPath);
                // WriteAllLines replaces the whole file, so the kept records are carried over only
                // through the lines read above.
                File.WriteAllLines(_targetPath, allLines, encoding);

            }
            else
            {
                var indexFileNumber = _kfiConfiguration.IndexFiles.IndexOf(_indexFileConfiguration);
                _logger.LogInformation("Outputting Default CSV for index file {number} '{path:l}'",
                    indexFileNumber + 1, _targetPath);
                // The default layout uses the field-output handler as given, without the
                // fixed-width clone used by the custom layout.
                _placeholderReplacer.RegisterHandler(_kfiFieldOutputPlaceholderHandler);
                OutputDefaultCsv(_kfiConfiguration, _targetPath, encoding, _placeholderReplacer);
            }

            return Result.Ok();
        }

        /// <summary>
        /// Only Default and Utf8 are mapped; any other value, including an undefined cast number,
        /// throws with the name and number in the message.
        /// </summary>
        private static Encoding MapEncoding(IndexFileEncoding text_encoding)
        {
            switch (text_encoding)
            {
                case IndexFileEncoding.Default:
                    return Encoding.Default;
                case IndexFileEncoding.Utf8:
                    return Encoding.UTF8;
                default:
                    throw new ArgumentOutOfRangeException($"'{nameof(IndexFileEncoding)}.{text_encoding}' ({(int)text_encoding}) has no encoder mapping defined");
            }
        }

        /// <summary>
        /// Renders the KFI's default data format with double-quote escaping and appends it as a
        /// single line. An existing file's detected encoding takes priority, so appended lines
        /// match the earlier ones; the given encoding is used only when none is detected.
        /// </summary>
        public static void OutputDefaultCsv(KfiConfiguration kfi, string target_path, Encoding encoding, PlaceholderReplacer placeholder_replacer)
        {
            var rawFormat = DefaultCsvFormat.DataFormatForKfi(kfi);
            var fixedFormat = placeholder_replacer.Replace(rawFormat, PlaceholderEscapes.DoubleQuotes);

            File.AppendAllLines(target_path, new[] { fixedFormat }, FileUtil.DetectEncodingOrNull(target_path) ?? encoding);
        }

        private static bool UsesRecordCountPlaceholder(string? format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return false;
            }
            // Matches any double-angle placeholder whose text contains COUNT in any case, e.g.
            // <<RECORD_COUNT>> or <<count>>; null or empty formats return false without running
            // the regex.
            return Regex.IsMatch(format, @"<<[^>]*COUNT[^>]*>>", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Rewrites a format string to suit the index file's separator, quoting and group-separator
        /// settings before placeholders are replaced; the steps run in order, and later ones depend
        /// on the quotes added earlier.
        /// </summary>
        private static string PrepareCsvFormat(string format, KfiConfiguration kfi, KfiIndexFileConfiguration index_file)
        {
            // make an effort to adjust the format string to the options used
            var separator = index_file.CsvSeparator ?? string.Empty;
            // Only when the separator is the two-character text backslash-t are those characters
            // in the format also turned into real tabs.
            if (separator == "\\t")
            {
                // replace the legacy escape code for a tab
                format = format.Replace(separator, UnescapeCsvDelimitier(separator));
            }

            // translate delimiters
            separator = UnescapeCsvDelimitier(separator);

            // Quote each delimited field, but only if it hasn't already been done
            var hasQuotes = false;
            // Quoting and the escaped-comma fixes run only when legacy runtime fixes are enabled;
            // otherwise hasQuotes stays false and grid placeholders get the unquoted decoration.
            if (index_file.CsvLegacyRuntimeFixes)
            {
                if (index_file.CsvApplyQuotes)
                {
                    // A format that already holds any double quote is taken as quoted and is not
                    // split again.
                    if(!format.Contains('"'))
                    {   // split the field on the comma, but ignore commas in a quoted string
                        // With a comma separator the split skips commas preceded by a backslash,
                        // so "<<F1>>,a\,b" gives the two fields "<<F1>>" and "a\,b".
                        var fields = separator == ","
                            ? Regex.Split(format, "(?<!\\\\),")
                            : format.Split(new[] {separator}, StringSplitOptions.None);

                        fields = fields
                            .SurroundWithQuotes("\"")
                            .ToArray();

                        format = string.Join(separator, fields);
                    }

                    // Makes sure the format opens with a quote and, unless it ends with a line
                    // break pair, ends with exactly one field's closing quote; e.g. a trailing
                    // `"a","` is cut back to `"a"`.
                    if (!format.StartsWith("\""))
                        format = "\"" + format;
                    if (!format.EndsWith("\n\r"))
                    {   //EndsWith a quote, a comma then a quote
                        if (format.EndsWith("\n\r\""))
                            format = format.Substring(0, format.Length - 1);
                        else if (format.EndsWith(",\""))
                            format = format.Substring(0, format.Length - 2);
                        else if (!(format.EndsWith("\"")))
                            format += "\"";
                    }

                    // check if any of the ML issues need quoting turned off
                    foreach (var field in kfi.Fields.Where(g => g.IsGrid && g.GridQuoteOutput).Select(g => $"<<F{g.Index + 1}>>"))
                    {
                        // Grid fields flagged with GridQuoteOutput have the quotes around their
                        // placeholder removed; a field with Index 2 maps to <<F3>>, so "<<F3>>"
                        // becomes <<F3>>.
                        format = Regex.Replace(format, "\"?" + field + "\"?", field);
                    }
                }
                else
                {
                    if (format.EndsWith(","))
                        format = format.Substring(0, format.Length);
                }

                // replace any left over escaped commas
                if (separator == ",")
                {
                    // Escaped commas kept through the split become plain commas once quoting is
                    // done.
                    format = format.Replace("\\,", ",");
                }


                // hasQuotes is true only when legacy fixes and quoting are both enabled.
                hasQuotes = index_file.CsvApplyQuotes;
            }

            // if grid bounded rows need to be surrounded by brackets 
            // interpolate the group separator in each row.  We include any
            // quotes as the group separator may also be part of the quote
            var groupSeparator = hasQuotes
                ? separator
                : UnescapeCsvDelimitier(index_file.CsvGroupSeparator ?? string.Empty);
            // The decoration is Q or U followed by the separator; e.g. quoted output with a comma
            // separator gives "Q,", and unquoted output with a ";" group separator gives "U;".
            var type = (hasQuotes ? "Q" : "U") + groupSeparator;
            // Dollar signs are doubled so that the separator stays literal inside the regex
            // replacement pattern.
            var replacement = "$1(" + type.Replace("$", "$$") + ")$2";
            if (hasQuotes)
            {
                // Quoted formats also lose the quotes around grid placeholders, so "<<G2>>"
                // becomes <<G2(Q,)>>.
                format = Regex.Replace(format,"\"?(<<[GH][0-9]+)(>>)\"?", replacement, RegexOptions.IgnoreCase);
            }
            else
            {
                format = Regex.Replace(format,"(<<[GH][0-9]+)(>>)", replacement, RegexOptions.IgnoreCase);
            }

            // add decoration for GROUP_EXPECTED_ANSWER_STATS
            replacement = "$1(" + UnescapeCsvDelimitier(
                index_file.CsvGroupSeparator?.Replace("$", "$$") ?? string.Empty) + ")$2";

            // GROUP_EXPECTED_ANSWER_STATS always takes the group separator, whatever the quoting
            // setting, e.g. <<GROUP_EXPECTED_ANSWER_STATS(;)>>.
            format = Regex.Replace(format, "(<<GROUP_EXPECTED_ANSWER_STATS)(>>)", replacement, RegexOptions.IgnoreCase);

            return format;
        }

        /// <summary>
        /// Only the backslash-t escape is translated into a tab; all other text is returned
        /// unchanged.
        /// </summary>
        private static string UnescapeCsvDelimitier(string delimiter)
        {
            // translate delimiters
            return delimiter.Replace("\\t", "\t");
        }
    }


}
