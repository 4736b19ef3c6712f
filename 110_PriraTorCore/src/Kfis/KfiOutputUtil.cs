/*
 * Turns a KFI document's per-field output values into file names, subfolder paths and zone image
 * names, and formats date fields and runs each field's output text filter chain. It also captures
 * zone images into a cache folder, copies them to output folders, burns black redactions and text
 * markup into page images stored back to the batch, writes field values to variables and session
 * retention, and selects and checks index files for uploads. Most methods pair a FieldOutput list
 * with kfi.Fields by position, so both lists must line up index for index. Zone images need three
 * steps in order: SetZoneFileNames sets ZoneFileName, CaptureZoneImages sets CapturedZoneImage and
 * GeneratedZoneImageFile, and MoveZoneImageFiles copies only files that carry both. Most methods
 * catch exceptions, log them and return an empty string, false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Imaging.Annotations;
using PriraTor.Core.Kfis.Imaging;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Kfis.InputTextFilters;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.DateAndTime;
using PriraTor.Documents.Abstractions;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Contexts;
using PriraTor.Kfis.Data;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Output;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using PriraTor.Images.Drarivan;
using PriraTor.Core.IO;
using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;
using PriraTor.Kfis.Managers;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Documents.Contexts;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Kfis.Session;
using PriraTor.Uploads;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis
{
    public static class KfiOutputUtil
    {
        /// <summary>
        /// Joins the non-blank output values of the listed fields, in field_indexes order, with
        /// additional_text appended last, using kfi.OutputFileNameFieldDelimiter, then strips
        /// invalid filename characters and trims. Each index selects both kfi.Fields and
        /// field_outputs, so the two must be parallel. Example: values "A1" and "B2", delimiter "_"
        /// and additional_text "x" give "A1_B2_x". A blank field is logged and left out, so it adds
        /// no doubled delimiter.
        /// </summary>
        internal static string BuildKfiFileName(int[] field_indexes, KfiConfiguration kfi, IReadOnlyList<FieldOutput> field_outputs, string additional_text, ReplacePlaceholdersDelegate replace_placeholders, string file_description, ILogger logger)
        {
            try
            {
                var pieces = new List<string>();

                var file_name = string.Empty;

                // A null or empty index array adds no field pieces, but additional_text alone can
                // still form the name.
                if (field_indexes != null && field_indexes.Any())
                {
                    foreach (var field_index in field_indexes)
                    {
                        var field = kfi.Fields[field_index];
                        var field_output = field_outputs[field_index];
                        var outputValue = field_output.OutputValue ?? string.Empty;
                        // Date values lose both '/' and '\' so they cannot act as path separators
                        // inside a file name, e.g. "1/2/3" becomes "123".
                        if (field.IsDate)
                            outputValue = Regex.Replace(outputValue, @"[\\/]", string.Empty);

                        if (!string.IsNullOrEmpty(outputValue))
                        {
                            pieces.Add(outputValue);
                        }
                        else
                        {
                            // The field number in the log is 1-based, while field_index is
                            // 0-based.
                            logger.LogInformation($"Not using blank field #{field_index + 1} '{field.Name}' as part of the {file_description} filename");
                        }
                    }
                }

                if (!string.IsNullOrEmpty(additional_text))
                    pieces.Add(additional_text);

                // With no pieces the joining and character removal are skipped and the result
                // stays the empty string.
                if (pieces.Count > 0)
                {
                    file_name = string.Join(kfi.OutputFileNameFieldDelimiter, pieces);

                    var remove_characters = new InvalidCharacters(logger);
                    // Character removal runs on the joined name, so it also applies to the
                    // delimiter and to additional_text.
                    file_name = remove_characters.RemoveFromFilename(file_name);
                }

                // Trim runs after character removal, so whitespace left at either end once
                // characters are gone is also removed.
                return file_name.Trim();
            }
            catch (Exception ex)
            {
                // Any failure, such as an index past the end of kfi.Fields, yields an empty name.
                // Callers must treat empty as "no name built".
                logger.LogError("{ex}", ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// Builds a relative folder path with one segment per field flagged
        /// UseFieldAsSubdirectoryName, in field order, joined with backslashes. Date values turn
        /// slashes into backslashes, so "1/2/3" becomes three nested folders "1\2\3". Numeric
        /// values are first truncated and then optionally mapped to a configured range. Blank or
        /// empty-after-mapping values add no segment. For example, with one date field "1/2" and
        /// one numeric field "77", the path is "1\2\77".
        /// </summary>
        public static string BuildAdditionalFolderPath(KfiConfiguration kfi, IReadOnlyList<FieldOutput> field_outputs, ReplacePlaceholdersDelegate replace_placeholders, ILogger logger)
        {
            try
            {
                var directory_pieces = new List<string>();

                // The loop runs to field_outputs.Count and reads kfi.Fields by the same index. A
                // shorter Fields list throws, and the catch below returns an empty path.
                for (var i = 0; i < field_outputs.Count; i++)
                {
                    var field_configuration = kfi.Fields[i];
                    var field_output = field_outputs[i];

                    if (field_configuration.UseFieldAsSubdirectoryName)
                    {
                        var directory_name = field_output.OutputValue ?? string.Empty;

                        if (!string.IsNullOrEmpty(directory_name))
                        {
                            // if it's a date we need to replace the / with a \
                            if (field_configuration.IsDate)
                                directory_name = directory_name.Replace('/', '\\');
                            else if (field_configuration.IsNumeric)
                            {
                                // A limit of zero or less disables truncation. Math.Min keeps
                                // Substring in range for short values: "12345" with limit 3 gives
                                // "123", while "42" stays "42".
                                if (field_configuration.TruncateDirectoryNameAfter > 0)
                                    directory_name = directory_name.Substring(0, Math.Min(directory_name.Length, field_configuration.TruncateDirectoryNameAfter));

                                // The range lookup uses the already truncated value. If it is not
                                // an integer or matches no range, the segment becomes empty and
                                // the check below drops it.
                                if (!string.IsNullOrEmpty(field_configuration.SubDirectoryRange))
                                    directory_name = SubDirectoryRangeFromFieldValue(field_configuration.SubDirectoryRange, directory_name);
                            }
                        }

                        // This check runs after the date, truncation and range steps, so any of
                        // them can remove the segment.
                        if (!string.IsNullOrEmpty(directory_name))
                            directory_pieces.Add(directory_name);
                    }
                }

                // Trim applies only to the ends of the whole joined path, not to individual
                // segments.
                return string.Join(@"\", directory_pieces).Trim();
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// Parses the value as an int and returns the string form of the DirectoryRange that
        /// contains it. A non-integer value such as "12A", a value outside the int range, or a
        /// number matching no range returns an empty string.
        /// </summary>
        private static string SubDirectoryRangeFromFieldValue(string sub_directory_ranges, string field_value)
        {
            // find the range that the input number is in
            if (int.TryParse(field_value, out var dir_number))
            {
                // The range list is parsed from the configuration text on every call; nothing is
                // cached between fields.
                var directoryRanges = DirectoryRange.ParseAll(sub_directory_ranges);
                var selected = DirectoryRange.SelectRange(directoryRanges, dir_number);
                if (selected != null)
                    return selected.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Runs the field's filter chain in order, each filter receiving the text produced by the
        /// previous one, and returns the final text. A filter that returns null or throws leaves
        /// the text unchanged and the chain moves on to the next filter. One context object is
        /// shared by every filter in the chain.
        /// </summary>
        private static string ApplyFieldOutputTextFilters(KfiFieldConfiguration field, string input_text, ReplacePlaceholdersDelegate replace_placeholders, ILogger logger)
        {
            // The factory is called outside the per-filter try, so if it throws, the exception
            // goes to the caller.
            var filters = OutputTextFilterFactory.GetFilterChain(field, logger);
            var context = new InputTextFilterContext(replace_placeholders);

            foreach (var filter in filters)
            {
                try
                {
                    logger.LogDebug("Applying output text filter " + filter.Name);

                    // The same context instance is passed to every filter, so any state a filter
                    // places on it is visible to later filters.
                    var filter_result = filter.Filter(input_text, context);

                    // Only a non-null result whose text differs is adopted and logged; an
                    // identical result is ignored silently.
                    if (filter_result != null && !string.Equals(input_text, filter_result.NewText))
                    {
                        logger.LogDebug("Output text was modified: NewValue='" + filter_result.NewText + "'");

                        input_text = filter_result.NewText;
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged per filter and swallowed, so one broken filter does
                    // not stop the rest of the chain.
                    logger.LogError("{ex}", ex);

                }
            }

            return input_text;
        }

        /// <summary>
        /// Date fields are reformatted to their output mask first, then the text filters run, so
        /// filters see the reformatted date rather than the raw input. On an exception the value
        /// reached so far is returned. For example, if building the filter chain throws, the caller
        /// still gets the reformatted date.
        /// </summary>
        internal static string FormatFieldOutputValue(KfiFieldConfiguration field, string value, ReplacePlaceholdersDelegate replace_placeholders, ILogger logger)
        {
            try
            {
                if (field.IsDate)
                {
                    // GetDateFieldOutputValue catches its own errors and returns empty on failure,
                    // so an unparseable date reaches the filters as an empty string.
                    value = GetDateFieldOutputValue(value, field, logger);
                }

                value = ApplyFieldOutputTextFilters(field, value, replace_placeholders, logger);
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
            }

            return value;
        }

        /// <summary>
        /// A null grid value becomes the empty string before the shared date and filter formatting
        /// runs.
        /// </summary>
        internal static string FormatGridFieldOutputValue(IKfiFieldContext field_context, ReplacePlaceholdersDelegate replace_placeholders, ILogger logger)
        {
            var value = field_context.GridFieldValue() ?? string.Empty;

            return FormatFieldOutputValue(field_context.FieldConfiguration, value, replace_placeholders, logger);
        }

        /// <summary>
        /// Parses a date field value and renders it with the output mask from
        /// GetFieldOutputDateMask. With no mask or an empty value, the input is returned unchanged.
        /// A value that cannot be parsed logs a warning and returns empty, and so does an
        /// exception. Variable-format fields try DateMask and then an unknown-format parse.
        /// Fixed-format fields try DateMask, then fall back to Format as the parse mask.
        /// </summary>
        internal static string GetDateFieldOutputValue(string field_value, KfiFieldConfiguration kfi_field, ILogger logger)
        {
            try
            {
                var output_date_mask = GetFieldOutputDateMask(kfi_field);
                // If both masks are empty, or the value is empty, the whole conversion is skipped
                // and field_value is returned as given.
                if (!string.IsNullOrEmpty(output_date_mask) && !string.IsNullOrEmpty(field_value))
                {
                    DateTime parsed_date;
                    // Variable-format fields are parsed leniently: when DateMask is absent or
                    // fails, ConvertDateUnknownFormat guesses the layout and reports success
                    // through ok.
                    if (FieldDateTimeFormatter.IsVariableFormat(kfi_field.Format))
                    {
                        var ok = false;
                        // If DateMask is empty, the unknown-format parse is the only attempt.
                        if (!string.IsNullOrEmpty(kfi_field.DateMask))
                        {
                            if (DateUtil.DateFromFormat(field_value, kfi_field.DateMask, out parsed_date))
                            {
                                ok = true;
                            }
                            else
                            {
                                // This fallback runs only when DateMask is set but does not match
                                // the value.
                                parsed_date = DateUtil.ConvertDateUnknownFormat(field_value, out ok, logger);
                            }
                        }
                        else
                        {
                            parsed_date = DateUtil.ConvertDateUnknownFormat(field_value, out ok, logger);
                        }

                        if (ok)
                        {
                            // The output mask goes through DateUtil.DateFormatToNative before
                            // being passed to DateTime.ToString.
                            field_value = parsed_date.ToString(DateUtil.DateFormatToNative(output_date_mask));
                        }
                        else
                        {
                            logger.LogWarning($"Variable Date: '{field_value}' is not valid and thus can not be extracted for output");
                            // An unparseable variable date becomes empty rather than passing
                            // through in its raw form.
                            field_value = string.Empty;
                        }
                    }
                    else
                    {
                        // Fixed-format path. The DateMask parse is tried first, and Format is used
                        // only if DateMask is empty or does not match.
                        if (!string.IsNullOrEmpty(kfi_field.DateMask) && DateUtil.DateFromFormat(field_value, kfi_field.DateMask, out parsed_date))
                        {
                            // This compares DateMask with OutputDateMask directly, not with the
                            // resolved mask. When OutputDateMask is empty, the resolved mask
                            // equals DateMask but this test is false, so the date is re-rendered
                            // through the same mask instead of returned verbatim.
                            if (string.Equals(kfi_field.DateMask, kfi_field.OutputDateMask))
                            {
                                return field_value;
                            }
                            else
                            {
                                return parsed_date.ToString(DateUtil.DateFormatToNative(output_date_mask));
                            }
                        }
                        else
                        {
                            // Format is used here as a second parse mask for values that DateMask
                            // could not read.
                            if (DateUtil.DateFromFormat(field_value, kfi_field.Format, out parsed_date))
                            {
                                return parsed_date.ToString(DateUtil.DateFormatToNative(output_date_mask));
                            }
                            else
                            {
                                logger.LogWarning($"Date: '{field_value}' is not valid and thus can not be extracted for output");
                                field_value = string.Empty;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception returns empty, whereas the no-mask case above returns the input
                // unchanged.
                logger.LogError("{ex}", ex);
                return string.Empty;
            }

            return field_value;
        }
        /// <summary>
        /// OutputDateMask takes precedence, and DateMask is the fallback. When both are empty the
        /// result is empty, which makes GetDateFieldOutputValue leave values untouched.
        /// </summary>
        internal static string GetFieldOutputDateMask(KfiFieldConfiguration field)
        {
            if (!string.IsNullOrEmpty(field.OutputDateMask))
                return field.OutputDateMask;
            if (!string.IsNullOrEmpty(field.DateMask))
                return field.DateMask;
            return string.Empty;
        }

        /// <summary>
        /// Scans fields in order and lets the first field that has a condition and is not ignored
        /// decide the answer alone. Later fields are never checked, even when that first field
        /// yields false. If no field qualifies, the answer is false. An unsupported condition
        /// throws from the helper, and this method does not catch it.
        /// </summary>
        internal static bool ShouldOutputOriginalFile(KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            // The delegate wraps placeholder_replacer so the comparison value's placeholders are
            // expanded at check time.
            var replace_placeholders_delegate = new ReplacePlaceholdersDelegate((text) =>
            {
                return placeholder_replacer.Replace(text);
            });
            
            foreach (var field_context in kfi_context.Fields)
            {
                var field = field_context.FieldConfiguration;

                if (field_context.FieldConfiguration.OutputOriginalFileCondition != FieldConditions.None)
                {
                    // Ignored fields are skipped without ending the scan, so a later field with a
                    // condition can still decide.
                    if (!FieldAutomation.IgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.None, logger))
                    {
                        return FieldRequiresOutputOriginalFile(
                            field.OutputOriginalFileCondition,
                            field.OutputOriginalFileComparisonValue,
                            field_context.State.FieldValue ?? string.Empty,
                            replace_placeholders_delegate,
                            logger
                        );
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Expands placeholders in the comparison value, then compares it to the field value using
        /// current-culture, case-insensitive comparison. Example: comparison "YES" and field value
        /// "yes" give true for FieldValueEquals and false for DoesNotEqual. None returns false
        /// before any placeholder work.
        /// </summary>
        private static bool FieldRequiresOutputOriginalFile(FieldConditions condition, string comparison_value, string field_value, ReplacePlaceholdersDelegate replace_placeholders, ILogger logger)
        {
            if (condition == FieldConditions.None)
                return false;

            // The expansion happens before logging, so the log shows the comparison text actually
            // used.
            comparison_value = replace_placeholders.Invoke(comparison_value);

            logger.LogInformation($"Checking if field requires output original file: Condition='{condition}' Comparison='{comparison_value}'");

            var result = false;

            switch (condition)
            {
                case FieldConditions.FieldValueEquals:
                    // A null comparison value counts as empty, so it matches an empty field value.
                    result = string.Equals(field_value, comparison_value ?? string.Empty, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case FieldConditions.DoesNotEqual:
                    result = !string.Equals(field_value, comparison_value ?? string.Empty, StringComparison.CurrentCultureIgnoreCase);
                    break;
                default:
                    // Any other condition value throws rather than returning a default answer.
                    throw new ArgumentOutOfRangeException("condition");
            }

            logger.LogInformation($"Output original file required = {result}");

            return result;
        }

        /// <summary>
        /// Lazy query that yields each flagged field's Index in configuration order; it is
        /// re-evaluated every time it is enumerated.
        /// </summary>
        public static IEnumerable<int> GetFileNameFields(KfiConfiguration kfi)
        {
            return kfi.Fields.Where(f => f.UseFieldAsFilename).Select(f => f.Index);
        }

        /// <summary>
        /// Same as GetFileNameFields but uses the exception-filename flag; the result is also lazy.
        /// </summary>
        public static IEnumerable<int> GetExceptionFileNameFields(KfiConfiguration kfi)
        {
            return kfi.Fields.Where(f => f.UseFieldAsExceptionFilename).Select(f => f.Index);
        }

        /// <summary>
        /// Sets ZoneFileName for each field that writes its zone as an image and has a non-empty
        /// rectangle. When ImageFilename is 0, the name is the placeholder-expanded custom name, or
        /// the document file name with "_z" and the 1-based field number appended, e.g. "_z3" for
        /// the field at index 2. Otherwise, ImageFilename is a 1-based field number whose output
        /// value becomes the name. The extension is then switched to the one for the zone image
        /// type. The method returns false on exception, and names already set earlier in the loop
        /// stay set.
        /// </summary>
        public static bool SetZoneFileNames(string document_file_name, KfiConfiguration kfi, IReadOnlyList<FieldOutput> field_outputs, ReplacePlaceholdersDelegate replace_placeholders, ILogger logger)
        {
            try
            {
                // Positions in field_outputs and kfi.Fields must match, because field settings are
                // read by the same index.
                for (var i = 0; i < field_outputs.Count; i++)
                {
                    var field = kfi.Fields[i];
                    var field_output = field_outputs[i];

                    // we want to capture the zone image to file
                    if (field.UseZoneAsImage)
                    {
                        // we have a zone selected and we know the page being used
                        if (!field.Rectangle.IsEmpty)
                        {
                            // capturing the zone from the input document, generate a filename
                            if (field.ImageFilename == 0)
                            {
                                // A custom name takes priority over the generated "_z" name, and
                                // its placeholders are expanded at this point.
                                if (!string.IsNullOrEmpty(field.ZoneImageCustomFileName))
                                {
                                    field_output.ZoneFileName = replace_placeholders.Invoke(field.ZoneImageCustomFileName);
                                }
                                else
                                {
                                    // The suffix uses i + 1, so zone file numbers are 1-based to
                                    // match field numbers shown to users.
                                    field_output.ZoneFileName = PathUtil.AppendTextToFilename(document_file_name, $"_z{i + 1}");
                                }
                            }
                            else
                            {
                                // ImageFilename is 1-based, so ImageFilename 2 reads
                                // field_outputs[1]. A number beyond the list throws, and the catch
                                // makes the method return false.
                                var image_zone_field = field_outputs[field.ImageFilename - 1];
                                field_output.ZoneFileName = image_zone_field.OutputValue ?? string.Empty;
                            }

                            // A blank source field leaves ZoneFileName empty, which
                            // MoveZoneImageFiles later treats as "do not copy".
                            if (!string.IsNullOrEmpty(field_output.ZoneFileName))
                            {
                                // A null output type is turned into an empty string before
                                // parsing.
                                var image_type = Core.Kfis.Imaging.ZoneImageOutput.ParseTargetFileType(field.ZoneImageOutputType ?? string.Empty);

                                // change the extension to that of the zone image output type
                                var extension = Core.Kfis.Imaging.ZoneImageOutput.TargetFileTypeToExtension(image_type);
                                // Path.ChangeExtension replaces an existing extension or adds one
                                // if the name has none.
                                field_output.ZoneFileName = Path.ChangeExtension(field_output.ZoneFileName, extension);
                            }
                        }
                    }
                }

                // True means naming completed, not that any zone had a name assigned.
                return true;
            }
            catch (Exception ex)
            {
                // False means naming stopped partway; fields after the failing one keep whatever
                // ZoneFileName they had before.
                logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Renders each eligible zone to a GUID-named file in zone_images_folder_path and records
        /// it on kfi_output. Eligible means a non-empty rectangle, UseZoneAsImage set, and a field
        /// that cannot be ignored. The source is either the image the user captured (page 1,
        /// expanded to the whole page) or the document page where the zone was found. A missing
        /// page or a failed render stops the loop and returns false. A file under the minimum size
        /// is deleted and the field is skipped without an error. ImagXpress and the renderer are
        /// created on first need and disposed on every exit.
        /// </summary>
        public static bool CaptureZoneImages(AppContext app_context, KfiContext kfi_context, KfiOutput kfi_output, PlaceholderReplacer placeholder_replacer, List<DocumentPage> document_pages, string zone_images_folder_path, IZoneImageRendererFactory image_renderer_factory, BatchContext batch_context, Func<PdfMetadata> pdf_metadata, IEventNotifier event_notifier, ILogger logger)
        {
            // Initialize this only when needed, as some mainframe customers report errors here
            var imxpress = new LazyDisposable<ImagXpress>(() =>
            {
                return new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();
            });

            // The renderer stays null until the first field actually needs to be rendered, and the
            // finally block disposes it only if it was created.
            IZoneImageRenderer image_renderer = null;

            try
            {
                var field_value_provider = new FieldValueProxy(kfi_context);

                // The list is materialised once, so the ignore checks run a single time before any
                // rendering starts.
                var fields_to_capture = kfi_context.Fields.Where(f => !f.FieldConfiguration.Rectangle.IsEmpty && f.FieldConfiguration.UseZoneAsImage && !FieldAutomation.CanIgnoreField(kfi_context, f, placeholder_replacer, FieldProcessAs.None, logger, field_value_provider)).ToList();

                // With nothing to capture, the method succeeds without creating the cache folder.
                if (!fields_to_capture.Any())
                    return true;

                // If the cache folder cannot be created, no zone is attempted.
                if (DirectoryUtil.Create(zone_images_folder_path, logger) != FileSystemResult.Success)
                    return false;

                foreach (var field_context in fields_to_capture)
                {
                    var field = field_context.FieldConfiguration;
                    var image_type = Core.Kfis.Imaging.ZoneImageOutput.ParseTargetFileType(field.ZoneImageOutputType);
                    var extension = Core.Kfis.Imaging.ZoneImageOutput.TargetFileTypeToExtension(image_type);

                    // A GUID name keeps captures from different fields and documents from
                    // colliding in the shared cache folder. The user-facing name from
                    // SetZoneFileNames is applied only when MoveZoneImageFiles copies the file.
                    var output_filename = PathUtil.Combine(zone_images_folder_path, $"{Guid.NewGuid()}.{extension}");

                    IFilePageReference document;
                    bool expand_to_whole_page;

                    // A user capture is used only if its file still exists; otherwise the zone is
                    // taken from the document page as for any other field.
                    if (field_context.State.UserCapturedZoneImage && File.Exists(field_context.State.CapturedZoneImageFile))
                    {
                        // we captured a zone image, use that as the source for the zone output file
                        // use first page of input zone
                        document = new FilePageReference()
                        {
                            Path = field_context.State.CapturedZoneImageFile,
                            PageNumber = 1
                        };

                        // A user-captured image is already cropped to the zone, so the whole of
                        // its page is kept.
                        expand_to_whole_page = true;
                    }
                    else
                    {
                        // we captured the zone from an input document, use that as the source for the zone output file

                        if (!(field_context.State.PageDetermined))
                            continue;

                        // ZonePageNumber is 1-based and is checked against the current input page
                        // count. For example, a zone on page 5 of a document now 4 pages long
                        // prompts the user and aborts the capture.
                        if (field_context.State.ZonePageNumber <= kfi_context.DocumentSummary.InputPageCount)
                        {
                            // This converts to a 0-based index and expects document_pages to hold
                            // at least InputPageCount entries.
                            document = document_pages[field_context.State.ZonePageNumber - 1].PageReference;
                            expand_to_whole_page = field.ExpandZoneImageToWholePage;
                        }
                        else
                        {
                            // Returning here leaves images from earlier fields in the cache folder
                            // and their flags already set on kfi_output.
                            kfi_context.UserPrompts.ZonePageMissingError($"Failed to capture image of zone {field.Index + 1}, page {field_context.State.ZonePageNumber} no longer exists in this document");
                            return false;
                        }
                    }

                    // A rectangle the user drew takes priority over the recognised zone rectangle.
                    var capture_zone_options = new Core.Kfis.Imaging.CaptureZoneOptions()
                    {
                        CropRectangle = field_context.State.UserDrawnZoneRectangle ??
                                        field_context.State.ZoneRectangle,
                        ExpandToWholePage = expand_to_whole_page,
                        FileType = image_type
                    };

                    // Any file already at the output path is deleted first, so a stale file cannot
                    // be mistaken for this capture.
                    FileDeleter.Instance.Delete(output_filename);

                    // One renderer is created on the first capture and reused for every later
                    // field.
                    if (image_renderer == null)
                        image_renderer = image_renderer_factory.Create();

                    var replacePlaceholders = new ReplacePlaceholdersDelegate(text => placeholder_replacer.Replace(text));

                    // Both string callbacks passed here always return empty strings.
                    if (Core.Kfis.Imaging.ZoneImageOutput.CaptureZone(
                        document,
                        capture_zone_options,
                        output_filename,
                        imxpress,
                        image_renderer,
                        app_context,
                        replacePlaceholders,
                        batch_context.Batch.InitialSource,
                        pdf_metadata,
                        () => string.Empty,
                        () => string.Empty,
                        logger))
                    {
                        // A minimum of zero or less disables the size check.
                        if (field.ZoneImageMinimumFileSize > 0)
                        {
                            // An unknown size counts as 0 bytes, so it fails any positive minimum.
                            var file_size = FileUtil.GetFileSize(output_filename) ?? 0;

                            logger.LogInformation("Checking zone image file size is valid. Bytes = " + file_size);

                            // Example: a minimum of 1000 with a 600-byte image deletes the file,
                            // skips the field without marking it captured, and moves on to the
                            // next field.
                            if (file_size < field.ZoneImageMinimumFileSize)
                            {
                                logger.LogInformation("Zone image failed minimum size check. Deleting image from cache");

                                FileDeleter.Instance.Delete(output_filename);

                                continue;
                            }
                        }

                        // The flags are set by field.Index; MoveZoneImageFiles reads them by
                        // position, so these two must agree.
                        kfi_output.Fields[field.Index].CapturedZoneImage = true;
                        kfi_output.Fields[field.Index].GeneratedZoneImageFile = output_filename;
                    }
                    else
                    {
                        // A render failure sends a warning notification and aborts, so the
                        // remaining fields are not processed.
                        event_notifier.NotifyWarning(new NotificationEvent($"Failed to capture image of zone {field.Index + 1}", ApplicationInstance.ApplicationInfo.ApplicationInstanceName + " - Zone Capture Error"));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
            finally
            {
                // Runs on every exit path, including early returns and exceptions.
                imxpress.Dispose();
                (image_renderer as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// Copies each captured zone image from the cache to its output folder under ZoneFileName.
        /// The folder is target_folder_path combined with the optional placeholder-expanded
        /// ZoneImageOutputPath through ZoneImageOutputFolderPathQuery. The cache file is copied,
        /// not moved, so it stays in place. An existing target goes to the conflict handler, and a
        /// null answer cancels the whole operation with false.
        /// </summary>
        internal static bool MoveZoneImageFiles(KfiConfiguration kfi, IReadOnlyList<FieldOutput> field_outputs, string target_folder_path, FileNameConflictHandler file_name_conflict_handler, ReplacePlaceholdersDelegate replace_placeholders, IWrappedWindowReference owner, ILogger logger)
        {
            try
            {
                for (var i = 0; i < field_outputs.Count; i++)
                {
                    var field_output = field_outputs[i];

                    if (field_output.CapturedZoneImage)
                    {
                        var field = kfi.Fields[i];
                      
                        // ZoneFileName comes from SetZoneFileNames, and GeneratedZoneImageFile
                        // comes from CaptureZoneImages.
                        var filename = field_output.ZoneFileName;
                        var generated_zone_path = field_output.GeneratedZoneImageFile;

                        if (!string.IsNullOrEmpty(filename))
                        {
                            // A blank ZoneImageOutputPath passes an empty folder to the query
                            // instead of expanding placeholders.
                            var image_folder_path = !string.IsNullOrWhiteSpace(field.ZoneImageOutputPath)
                                ? replace_placeholders.Invoke(field.ZoneImageOutputPath)
                                : string.Empty;

                            // The query combines the target folder and the per-field image folder
                            // into the final folder path.
                            var output_folder_path = new ZoneImageOutputFolderPathQuery(target_folder_path, image_folder_path).Execute();

                            // The result of creating the folder is not checked; if the folder is
                            // missing, File.Copy throws and the catch returns false.
                            DirectoryUtil.Create(output_folder_path, logger);

                            var path = PathUtil.Combine(output_folder_path, filename);

                            // If the cache file no longer exists, the field is skipped without an
                            // error.
                            if (File.Exists(generated_zone_path))
                            {
                                // The handler runs only when the target already exists. The owner
                                // window it receives falls back to a NullWindowReference when none
                                // is set.
                                if (File.Exists(path))
                                { 
                                    ResolveConflict();
                                    // A local function is a method of its own: this method then
                                    // compiles where Windows Forms is absent (the server here).
                                    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
                                    void ResolveConflict() =>
                                    path = file_name_conflict_handler.Invoke(path, (owner.Value ?? new NullWindowReference()) as IWin32Window);
                                    // A null path from the handler stops the loop, so later fields
                                    // are not copied.
                                    if (path == null)
                                        return false;
                                }

                                logger.LogInformation("Copying zone image to '" + path + "'");
                                // Overwrite is enabled, so a path the handler returns unchanged
                                // replaces the existing file.
                                File.Copy(generated_zone_path, path, true);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }
        /// <summary>
        /// Burns opaque black boxes into the pages of output file 1 or 2 and stores each edited
        /// page back in the batch as a new render. First all zones are collected: fields flagged
        /// for this output file, not ignored, and with a non-empty zone. A zone on a page that no
        /// longer exists aborts before any page is changed. Each zone then loads its page, gets a
        /// rectangle annotation, is branded at the page's bit depth, and is saved as a temporary
        /// TIFF. Cancel is checked after each zone.
        /// </summary>
        public static PageZoneRedactionsResult AddZoneRedactions(KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, List<DocumentPage> document_pages, int output_file_number, BatchContext batch_context, GetTiffImageSaveOptionsDelegate image_save_options_callback, IItemProgressFactory item_progress_factory, ILogger logger)
        {
            try
            {
                var field_value_provider = new FieldValueProxy(kfi_context);

                // Each entry is the field number, the 0-based page index and the rectangle to
                // black out.
                List<(int FieldNumber, int PageIndex, Rectangle Rectangle)> pages_fields_rects = new List<(int FieldNumber, int PageIndex, Rectangle Rectangle)>();

                // The label is used only in messages; any number other than 1 is described as
                // "2nd".
                var output_file_description = output_file_number == 1 ? "1st" : "2nd";

                foreach (var field_context in kfi_context.Fields)
                {
                    // && binds tighter than ||, so this reads as (1st flag and file 1) or (2nd
                    // flag and file 2). An output_file_number other than 1 or 2 selects no field.
                    if (field_context.FieldConfiguration.BlackoutZoneOn1stOutputFile && output_file_number == 1 || field_context.FieldConfiguration.BlackoutZoneOn2ndOutputFile && output_file_number == 2)
                    {
                        if (!FieldAutomation.IgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.None, logger, field_value_provider))
                        {
                            // The zone follows GetFieldOutputZoneOrEmpty precedence, so a
                            // user-drawn rectangle is what gets redacted when present.
                            var field_zone = GetFieldOutputZoneOrEmpty(field_context);

                            if (!field_zone.IsEmpty)
                            {
                                // Because collection happens before any rendering, a missing page
                                // aborts with no page altered.
                                if (field_context.State.ZonePageNumber <= kfi_context.DocumentSummary.InputPageCount)
                                {
                                    pages_fields_rects.Add((field_context.Number, field_context.State.ZonePageNumber - 1, field_zone));
                                }
                                else
                                {
                                    var error = $"Unable to redact zone {field_context.Index + 1} on output file {output_file_description}, page {field_context.State.ZonePageNumber} no longer exists in this document";
                                    kfi_context.UserPrompts.ZonePageMissingError(error);
                                    // Succeeded stays false, and ErrorMessage carries the same
                                    // text shown to the user.
                                    return new PageZoneRedactionsResult() { ErrorMessage = error };
                                }
                            }
                            else
                            {
                                logger.LogInformation($"Skipping redaction to {output_file_description} output file for zone {field_context.Index + 1}, zone is missing or empty");
                            }
                        }
                        else
                        {
                            logger.LogInformation($"Skipping redaction to {output_file_description} output file for zone {field_context.Index + 1}, ignore if blank condition detected");
                        }
                    }
                }

                // The imaging workspace is created only when there is at least one zone to redact.
                if (pages_fields_rects.Any())
                {
                    using (var n = new NotateWorkspace())
                    {
                        var imgX = n.ImagXpress;
                        var viewer = n.ImageXView;
                        var xpress = n.NotateXpress;

                        // The progress total counts zones, not pages, so two zones on one page
                        // advance it twice.
                        using (var p = item_progress_factory.CreateItemProgress("Adding Redaction Zones", null, pages_fields_rects.Count, 0))
                        {
                            var pages_done = 0;

                            foreach (var field in pages_fields_rects)
                            {
                                var message = $"Redacting zone {field.FieldNumber} on {output_file_description} output file";
                                logger.LogInformation(message);
                                p.StatusMessage = message;

                                var page = document_pages[field.PageIndex];
                                var page_reference = page.PageReference;

                                var rect = field.Rectangle;

                                // The page is loaded into the viewer and disposed at the end of
                                // this block; each zone loads its page afresh.
                                using (var img = viewer.Image = ImageX.FromFile(imgX, page_reference.Path, page_reference.PageNumber))
                                {
                                    using (var layer = MarkupUtil.GetTopOrNewLayer(xpress))
                                    {
                                        var bo = new RectangleTool()
                                        {
                                            BackStyle = Drarivan.NotateXpressSdk.BackStyle.Opaque,
                                            PenColor = Color.Black,
                                            FillColor = Color.Black,
                                            BoundingRectangle = rect
                                        };

                                        layer.Elements.Add(bo);


                                        // The save depth is taken from the loaded page, because a
                                        // black box needs no extra depth.
                                        var bitDepth = new BitDepthForSaving(viewer.Image);
                                        var bit_depth = bitDepth.Query();

                                        // The page is flagged as having branded annotations before
                                        // the render is replaced.
                                        page.AnnotationsBranded = true;

                                        // Branding burns the layer's annotations into the image
                                        // pixels, and clearing the layers stops this box from
                                        // carrying over to the next zone's page.
                                        xpress.Layers.Brand(bit_depth);
                                        xpress.Layers.Clear();

                                        // Each redacted page is written to its own new temporary
                                        // TIFF file.
                                        var filename = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");
                                        var save_options = image_save_options_callback();

                                        logger.LogInformation("Saving redacted page to '" + filename + "'");

                                        viewer.Image.Save(filename, save_options.SelectSaveOptions(bit_depth));

                                        // The stored render points at page 1 because the temporary
                                        // TIFF holds only this single page.
                                        batch_context.BatchRepository.StoreUpdatedPageRender(batch_context.Batch, page, new FilePageReference() { Path = filename, PageNumber = 1 });
                                    }
                                }

                                pages_done++;

                                // Cancel is checked after the zone is saved, so pages already
                                // redacted stay stored in the batch.
                                if (p.UserCancelled)
                                {
                                    p.Complete("Redacting zones cancelled");
                                    return new PageZoneRedactionsResult() { UserCancelled = true };
                                }
                                else
                                {
                                    // StatusValue reports zones finished so far out of the total
                                    // set when progress was created.
                                    p.StatusValue = pages_done;
                                }
                            }

                            p.Complete("Redacting zones complete");
                        }
                    }
                }

                // Also returned when no field needed redaction.
                return new PageZoneRedactionsResult() { Succeeded = true };
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                // Exceptions are reported through ErrorMessage, with Succeeded left false.
                return new PageZoneRedactionsResult() { ErrorMessage = ex.Message };
            }
        }

        /// <summary>
        /// Draws each markup field's placeholder-expanded value as text inside its zone on the
        /// output pages it applies to. Each changed page is branded and saved to a temporary TIFF
        /// that replaces the page's render in the batch. Only pages inside the kept range that have
        /// at least one applicable field are loaded. Colour markup raises the save bit depth so the
        /// text is not lost when the page is saved.
        /// </summary>
        public static bool ApplyFieldMarkup(IEnumerable<IKfiFieldContext> markup_fields, PlaceholderReplacer placeholder_replacer, List<DocumentPage> output_pages, DiscardPagesOptions pages_to_discard, BatchContext batch_context, GetTiffImageSaveOptionsDelegate image_save_options_callback, ILogger logger)
        {
            try
            {
                // When DiscardType is Limit, numbering starts at page 1, but the page count below
                // is still reduced by the full discard.
                var discarded_pages = pages_to_discard.ActualPagesToDiscard;
                if (pages_to_discard.DiscardType == DiscardPagesType.Limit)
                {
                    discarded_pages = 0;
                }

                // Example with 10 output pages and 2 to discard: any other discard type checks
                // pages 3 to 10, and Limit checks pages 1 to 8. Only pages matched by
                // FieldAppliesToPage for some field are kept.
                var pages_numbers_to_markup = (from page_number in Enumerable.Range(1 + discarded_pages, output_pages.Count - pages_to_discard.ActualPagesToDiscard) where markup_fields.Any(f => FieldAppliesToPage(f.FieldConfiguration, page_number)) select page_number).ToArray();

                // The workspace is shared across all pages, so the layers are cleared after each
                // page is branded.
                using (var n = new NotateWorkspace())
                {
                    var imgX = n.ImagXpress;
                    var viewer = n.ImageXView;
                    var xpress = n.NotateXpress;

                    // These scaling settings apply to every page processed in this workspace.
                    xpress.FontScaling = FontScaling.Adjust;
                    xpress.LineScaling = LineScaling.Adjust;

                    foreach (var page_number in pages_numbers_to_markup)
                    {
                        var page = output_pages[page_number - 1];
                        var page_reference = page.PageReference;

                        using (var img = viewer.Image = ImageX.FromFile(imgX, page_reference.Path, page_reference.PageNumber))
                        {
                            using (var layer = MarkupUtil.GetTopOrNewLayer(xpress))
                            {
                                var bit_depth = new BitDepthForSaving(viewer.Image).Query();

                                foreach (var field_context in markup_fields.Where(f => FieldAppliesToPage(f.FieldConfiguration, page_number)))
                                {
                                    var field = field_context.FieldConfiguration;
                                    var field_value = field_context.State.FieldValue;

                                    logger.LogDebug("Markup value before replace placeholders = " + field_value);

                                    // The page-number handler is registered on a clone, so the
                                    // shared replacer is unchanged. It receives page_number minus
                                    // the discarded pages, so in the 10-page example above, page 3
                                    // is numbered 1.
                                    field_value = placeholder_replacer.Clone().RegisterHandler(new PageNumberPlaceholderHandler(page_number - discarded_pages)).Replace(field_value);

                                    logger.LogDebug("Markup value after replace placeholders = " + field_value);

                                    // The colour is read before the zone check, but it only
                                    // affects the bit depth when text is actually drawn.
                                    var colour = FontColourConverter.FromName(field.MarkupColour);

                                    // The zone follows GetFieldOutputZoneOrEmpty precedence; an
                                    // empty zone skips the field on this page only.
                                    var zone = GetFieldOutputZoneOrEmpty(field_context);

                                    if (zone.IsEmpty)
                                    {
                                        logger.LogInformation($"Skipping apply markup for field {field_context.Number}, zone is missing or empty");
                                    }
                                    else
                                    {
                                        // The value is drawn with the field's justification, font
                                        // settings and colour, with no background colour.
                                        MarkupUtil.AddTextAnnotation(viewer.Image, layer, field_value, field.MarkupJustification, zone, MarkupFont.Extract(field.MarkupFontSettings), colour, MarkupBackColours.None, logger);

                                        // update the bit depth if we have a colour markup
                                        if (colour != Color.Black && colour != Color.White)
                                        {
                                            // greyscale markup
                                            if (colour.R == colour.G && colour.G == colour.B)
                                            {
                                                // Math.Max only ever raises the depth. A 1-bit page
                                                // with grey (128,128,128) text saves at 8 bits, red
                                                // text saves at 24, and a later grey field on a page
                                                // already at 24 keeps 24.
                                                bit_depth = Math.Max(bit_depth, 8);
                                            }
                                            // colour markup
                                            else
                                            {
                                                bit_depth = Math.Max(bit_depth, 24);
                                            }
                                        }
                                    }
                                }

                                // The page is flagged as branded even if every field on it was
                                // skipped for an empty zone.
                                page.AnnotationsBranded = true;

                                // The merge happens at the highest depth any field on this page
                                // required.
                                xpress.Layers.Brand(bit_depth);
                                xpress.Layers.Clear();

                                var filename = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");
                                var save_options = image_save_options_callback();

                                logger.LogInformation("Saving field markup page to '" + filename + "'");

                                // The save options are chosen for the final bit depth, so colour
                                // markup is kept in the saved file.
                                viewer.Image.Save(filename, save_options.SelectSaveOptions(bit_depth));

                                // The stored render is page 1 of the single-page temporary TIFF.
                                batch_context.BatchRepository.StoreUpdatedPageRender(batch_context.Batch, page, new FilePageReference(1, filename));
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                return false;
            }
        }
        /// <summary>
        /// For each field that cannot be ignored, writes its value to a numbered variable. A Batch
        /// type goes through the async global_variables service, and a User type goes to
        /// batch_variables. Then, for every field whether ignored or not, it copies the retain flag
        /// into the session and sets the retained value. Page-number-offset fields that reuse and
        /// retain their value accumulate a running page total. Example: retained "10" with
        /// page_count 4 becomes "14", and a non-numeric retained value counts as 0, so the result
        /// is "4".
        /// </summary>
        public static async Task PostOutputHousekeeping(KfiContext kfi_context, PlaceholderReplacer placeholder_replacer, IKfiGlobalsService global_variables, KfiBatchVariables batch_variables, int page_count, ILogger logger)
        {
            foreach (var field_context in kfi_context.Fields)
            {
                var field = field_context.FieldConfiguration;
              
                // write out any global variables - has to be async because it relies on the session
                if (!FieldAutomation.CanIgnoreField(kfi_context, field_context, placeholder_replacer, FieldProcessAs.None, logger))
                {
                    // WriteToGlobalVariable holds the variable number; 0 or less disables writing.
                    // A null field value is written as empty.
                    if (field.WriteToGlobalVariable > 0 && field.WriteVariableType == FieldVariableTypes.Batch)
                    {
                        await global_variables.WriteGlobal(field.WriteToGlobalVariable, field_context.State.FieldValue ?? string.Empty);
                    }

                    // A field writes to at most one target, because the variable type selects
                    // between the two checks.
                    if (field.WriteToGlobalVariable > 0 && field.WriteVariableType == FieldVariableTypes.User)
                    {
                        batch_variables.WriteValue(field.WriteToGlobalVariable, field_context.State.FieldValue ?? string.Empty);
                    }
                }

                // store the retained value in the session
                var fieldSession = kfi_context.Session.Fields[field_context.Index];
                // The session entry is looked up by field_context.Index, so the session's field
                // list must match the KFI field order.
                fieldSession.Retain = field_context.State.Retain;

                // The offset is accumulated from the previous retained value, not from the current
                // field value.
                if (field.UseFieldAsPageNumberOffset && field.ReusePreviousFieldValue && field_context.State.Retain)
                {
                    var retainedValue = fieldSession.RetainedValue;

                    // A missing or unparseable retained value starts the offset at 0.
                    if (!int.TryParse(retainedValue, out var existingOffset))
                        existingOffset = 0;

                    fieldSession.RetainedValue = (existingOffset + page_count).ToString();
                }
                else
                {
                    // A field that is not retained has its retained value cleared, so a value from
                    // an earlier document does not carry forward.
                    fieldSession.RetainedValue = field_context.State.Retain ? field_context.State.FieldValue : string.Empty;
                }
            }
        }

        private static IndexFileType PrimaryIndexFileType(KfiConfiguration kfi)
        {
            // The first enabled index file, in configuration order, decides the primary type. Only
            // the PriraTor XML type maps to Xml; every other type is treated as text.
            var actual_primary_index = EnabledIndexFiles(kfi).FirstOrDefault();

            // No enabled index file gives None.
            if (actual_primary_index == null)
            {
                return IndexFileType.None;
            }

            switch (actual_primary_index.FileType)
            {
                case IndexFileTypes.PriraTorXml:
                    return IndexFileType.Xml;
                default:
                    return IndexFileType.Txt;
            }
        }

        /// <summary>
        /// True if any enabled index file combines its output and uses the default name instead of
        /// a custom one.
        /// </summary>
        public static bool AnyIndexFileCombinesOutputWithDefaultFileName(KfiConfiguration kfi)
        {
            return EnabledIndexFiles(kfi).Any(f => f.CombinedOutput && !f.UseCustomName);
        }

        /// <summary>
        /// Lazy query that keeps configuration order; PrimaryIndexFileType relies on that order to
        /// find the primary file.
        /// </summary>
        public static IEnumerable<KfiIndexFileConfiguration> EnabledIndexFiles(KfiConfiguration kfi)
        {
            return kfi.IndexFiles.Where(f => f.Enabled);
        }

        /// <summary>
        /// Resolves the index file an upload uses, then checks that it exists in kfi.IndexFiles, is
        /// enabled, and appears in output_index_files by Index. An index file that appears there
        /// was produced rather than skipped by a condition. message is null on success and explains
        /// the first failed check otherwise.
        /// </summary>
        private static bool IndexFileValidForUpload(KfiConfiguration kfi, UploadConfiguration upload, int default_index, IReadOnlyList<KfiOutputIndexFile> output_index_files, out string message)
        {
            var file_index = upload.KfiFileIndex;
            // A negative KfiFileIndex means the default is used, clamped to 0. For example,
            // KfiFileIndex -1 with default -1 resolves to index file 0.
            if (file_index < 0)
                file_index = Math.Max(0, default_index);

            // Messages show 1-based index file numbers, while the checks use 0-based indexes.
            if (file_index >= kfi.IndexFiles.Count)
            {
                message = $"Upload '{upload.Name}' references Index file #{file_index + 1} when the KFI '{kfi.Name}' only contains {kfi.IndexFiles.Count} output files";
                return false;
            }

            var index_file = kfi.IndexFiles[file_index];

            if (!index_file.Enabled)
            {
                message = $"Upload '{upload.Name}' references the disabled Index file #{file_index + 1} '{index_file.Name}' of the KFI '{kfi.Name}'";
                return false;
            }

            // A null output_index_files leaves output_index_file null, so the upload fails the
            // last check.
            var output_index_file = output_index_files?.FirstOrDefault(x => x.Index == file_index);

            if (output_index_file == null)
            {
                message = $"Upload '{upload.Name}' references Index File # {file_index + 1} '{index_file.Name}' of the KFI '{kfi.Name}' but this index file was conditionally ignored";
                return false;
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Builds the upload chain that starts at upload and checks every leading upload that
        /// expects a file. The first upload defaults to the lowest produced index file, and every
        /// later one defaults to the second lowest. With produced indexes {0, 2}, the first
        /// defaults to 0 and the rest to 2. With {1}, all default to 1. With none, the default is
        /// -1, which resolves to 0. Errors from all uploads are collected, not only the first.
        /// </summary>
        public static bool IndexFilesValidForUploadChain(KfiConfiguration kfi, PrimaryConfigurationCollection<UploadConfiguration> uploads, UploadConfiguration upload, IReadOnlyList<KfiOutputIndexFile> output_index_files, List<string> error_messages, ILogger logger)
        {
            // The chain order comes from UploadChainBuilder and decides which upload receives the
            // lower default.
            var upload_chain = new UploadChainBuilder(uploads, logger).BuildFor(upload);

            var ok = true;

            // TakeWhile stops at the first upload that is not ExpectedFile, so uploads after it
            // are not checked here.
            var upload_file_ids = upload_chain
                .TakeWhile(u => u.SourceType == UploadSources.ExpectedFile)
                .ToList();

            // The Index values are sorted so the two lowest produced index files can be read from
            // the front of the array.
            var file_ids = output_index_files.Select(x => x.Index).OrderBy(x => x).ToArray();

            var lower_file_id = -1;
            var upper_file_id = -1;

            // With exactly one produced index file, both defaults are set to it.
            if (file_ids.Length > 0)
            {
                lower_file_id = file_ids[0];
                if (file_ids.Length > 1)
                    upper_file_id = file_ids[1];
                else
                    upper_file_id = lower_file_id;
            }

            // Each upload is checked independently, and a failure does not stop the loop.
            foreach (var chained_upload in upload_file_ids)
            {
                string message;

                // Only an upload with a negative KfiFileIndex uses the default passed here; an
                // explicit index is checked as configured.
                if (!IndexFileValidForUpload(kfi, chained_upload, lower_file_id, output_index_files, out message))
                {
                    error_messages.Add(message);
                    ok = false;
                }

                // specified files and primary will always use the primary file, even if it's not enabled
                // this can be caused when a non-primary second index file is chosen, because an upload 
                // references the primary index file. in those cases the second index file is output as the 
                // primary index file
                lower_file_id = upper_file_id;
            }

            return ok;
        }

        /// <summary>
        /// This method determines the target index file for each defined index file based on the KFI and output folder / file path.
        /// </summary>
        public static IReadOnlyList<TargetIndexFile> GetTargetIndexFiles(KfiConfiguration kfi, string root_target_folder, string target_document_path, string prompted_index_base_name, string source_document_base_name, KfiOutput kfi_output, PlaceholderReplacer placeholder_replacer, ILogger logger)
        {
            try
            {
                // Determines the file name for each defined index file
                var output_document_placeholder_handler_factory = new OutputDocumentPlaceholderHandlerFactory(logger);

                // Each configured index file is wrapped with its position as the file index, and
                // only those that can be output are kept. Configuration order is preserved, and
                // the filtered-out files leave gaps in the index numbers.
                var index_files = kfi.IndexFiles
                    .Select((f, i) => new TargetIndexFile(kfi, f, i, kfi_output, root_target_folder, output_document_placeholder_handler_factory, FileDeleter.Instance, logger))
                    .Where(f => f.CanBeOutput(placeholder_replacer, target_document_path))
                    .ToArray();


                // Determine the target path for each target index file
                // this is different to the file name, because in some cases the user may specifically chose an output file name or path
                var target_paths = new List<string>();

                // Each file's final path is chosen with the paths already chosen for earlier files
                // passed in, so its choice can depend on them.
                foreach (var index_file in index_files)
                {
                    var target_path = index_file.FinaliseTargetPath(target_document_path, prompted_index_base_name, source_document_base_name, target_paths, placeholder_replacer);

                    target_paths.Add(target_path);
                }

                // The returned array is the filtered set; the collected target_paths list is used
                // only during this loop.
                return index_files;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);

                // Null on exception, which callers can tell apart from an empty list meaning no
                // index file qualified.
                return null;
            }
        }

        /// <summary>
        /// Chooses the folder and base name for extra output files. If at least one target index
        /// file exists and the first one is not configured for combined output, its target path is
        /// used; otherwise the document path is used. Example: "out\a.xml" gives folder "out" and
        /// base name "a". On exception both outputs are empty and the result is false.
        /// </summary>
        public static bool GetKfiExtrasPath(IList<KfiIndexFileConfiguration> index_files, IReadOnlyList<TargetIndexFile> target_index_files, string document_path, ILogger logger, out string extras_folder, out string extras_base_name)
        {
            try
            {
                // The first target's FileIndex indexes into index_files, so that list must be the
                // full configured list and not the filtered one.
                var document_file = target_index_files.Count > 0 && !index_files[target_index_files.First().FileIndex].CombinedOutput
                    ? target_index_files.First().TargetPath
                    : document_path;

                // Only the folder and the name without extension are taken from whichever path was
                // chosen.
                extras_folder = Path.GetDirectoryName(document_file);
                extras_base_name = Path.GetFileNameWithoutExtension(document_file);

                return true;
            }
            catch (Exception ex)
            {
                logger.LogError("{ex}", ex);
                extras_folder = string.Empty;
                extras_base_name = string.Empty;

                return false;
            }
        }

        /// <summary>
        /// Maps an upload source type to an index file format. Only PrimaryFile depends on
        /// configuration, through the first enabled index file; unlisted source types give None.
        /// </summary>
        public static IndexFileType SourceToIndexFileType(SourceType source_type, KfiConfiguration kfi)
        {
            switch (source_type)
            {
                case SourceType.PrimaryFile:
                    // PrimaryFile gives Xml for a PriraTor XML primary, Txt for any other primary,
                    // and None when no index file is enabled.
                    return PrimaryIndexFileType(kfi);

                case SourceType.ExpectedFile:
                    return IndexFileType.Txt;

                case SourceType.FirstGenieEntry:
                    return IndexFileType.Xml;

                case SourceType.RenderedPages:
                    return IndexFileType.DocCentre;

                case SourceType.DotNetExpectedFile:
                    return IndexFileType.Sql;

                case SourceType.HylandExpectedFile:
                    return IndexFileType.Hyland;

                default:
                    return IndexFileType.None;
            }
        }

        /// <summary>
        /// Combines SourceToIndexFileType and ExtensionFromIndexType, so the extension for
        /// PrimaryFile follows the configured primary index file.
        /// </summary>
        public static string ExtensionFromSourceType(string file_path, SourceType index_source_type, KfiConfiguration kfi)
        {
            return ExtensionFromIndexType(file_path, SourceToIndexFileType(index_source_type, kfi));
        }

        /// <summary>
        /// Matching is case-insensitive and expects a leading dot: ".XML" gives Xml, "xml" gives
        /// None. Sql has no extension of its own here, so ".txt" always maps back to Txt.
        /// </summary>
        public static IndexFileType IndexTypeFromExtension(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".txt":
                    return IndexFileType.Txt;

                case ".xml":
                    return IndexFileType.Xml;

                case ".xst":
                    return IndexFileType.DocCentre;

                case ".hps":
                    return IndexFileType.Hyland;

                default:
                    return IndexFileType.None;
            }
        }

        /// <summary>
        /// Swaps the file's extension to the one for the index type; None and unlisted types return
        /// the path unchanged.
        /// </summary>
        public static string ExtensionFromIndexType(string file_path, IndexFileType index_file_type)
        {
            switch (index_file_type)
            {
                // Normal Text File
                case IndexFileType.Txt:
                    return Path.ChangeExtension(file_path, "txt");

                // PriraTor Xml File
                case IndexFileType.Xml:
                    return Path.ChangeExtension(file_path, "xml");

                // Doc Centre Xml File
                case IndexFileType.DocCentre:
                    return Path.ChangeExtension(file_path, "xst");

                // Sql Statement
                case IndexFileType.Sql:
                    // Sql output shares the .txt extension with plain text, so the type cannot be
                    // recovered from the file name alone.
                    return Path.ChangeExtension(file_path, "txt");

                case IndexFileType.Hyland:
                    return Path.ChangeExtension(file_path, "hps");

                default:
                    return file_path;
            }
        }

        /// <summary>
        /// Picks the zone used for output. A user-drawn rectangle comes first. Fields that need a
        /// recognition search result come next, giving that area or Rectangle.Empty when nothing
        /// was found. Otherwise the zone rectangle from the field state is used.
        /// </summary>
        internal static Rectangle GetFieldOutputZoneOrEmpty(IKfiFieldContext field_context)
        {
            if (field_context.State.UserDrawnZoneRectangle != null)
                return field_context.State.UserDrawnZoneRectangle.Value;

            // For these fields the recognised zone rectangle is never used as a fallback, so a
            // failed search gives an empty zone.
            if (field_context.FieldConfiguration.RequiresRecognitionSearchResultZone())
                return field_context.State.RecognitionSearchResultArea ?? Rectangle.Empty;

            return field_context.State.ZoneRectangle;
        }

        /// <summary>
        /// MarkupPage 0 matches every page, -1 only the zone's page, -2 the zone's page and every
        /// later page, and a positive value that exact page. With ZonePageNumber 3, -1 matches page
        /// 3 only and -2 matches pages 3, 4, 5 and so on. Other negative values match no page.
        /// </summary>
        internal static bool FieldAppliesToPage(KfiFieldConfiguration field, int page_number)
        {
            return
                field.MarkupPage == 0 ||
                (field.MarkupPage == -1 && page_number == field.ZonePageNumber) ||
                (field.MarkupPage == -2 && page_number >= field.ZonePageNumber) ||
                field.MarkupPage == page_number;
        }
    }
}
