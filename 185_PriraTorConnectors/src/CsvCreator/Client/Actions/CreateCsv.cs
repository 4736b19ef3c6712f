using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using PriraTor.Connectors.CsvCreator.Common;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using PriraTor.Connectors.Sdk.Client.Actions.Upload;
using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Shared.Core.IO;
using FileUtil = PriraTor.Connectors.Shared.Core.IO.FileUtil;

namespace PriraTor.Connectors.CsvCreator.Client.Actions;

internal class CreateCsv : IUploadDocument
{
    private const string STRING_FIELD_TYPE = "String";
    /// <summary>
    /// These ids link SettingDefinitions to LoadSettings, so renaming one without the other makes
    /// the settings lookup miss.
    /// </summary>
    private const string OUTPUT_FOLDER_PARAM_ID = "OutputFolder";
    private const string OUTPUT_BASE_FILENAME_PARAM_ID = "OutputBaseFilename";
    private const string OUTPUT_FILE_EXTENSION_PARAM_ID = "OutputFileExtension";
    private const string OUTPUT_TEXT_ENCODING_PARAM_ID = "OutputTextEncoding";
    private const string CREATE_HEADER_PARAM_ID = "CreateHeader";
    private const string COPY_DOCUMENT_PARAM_ID = "CopyDocument";
    private const string EXISTING_BEHAVIOUR_PARAM_ID = "ExistingBehaviour";
    private const string USE_TMP_EXTENSION = "UseTemporaryExtension";
    private const string QUOTE_FIELDS = "QuoteFields";

    private const string CSV_FILE_EXTENSION = "csv";
    private const string TXT_FILE_EXTENSION = "txt";

    private const string DEFAULT_TEXT_ENCODING = "Default";
    private const string UTF8_TEXT_ENCODING = "UTF8";

    private const string EXISTING_BEHAVIOUR_APPEND = "Append";
    private const string EXISTING_BEHAVIOUR_OVERWRITE = "Overwrite";
    /// <summary>
    /// The text contains a space and must equal the list entry exactly, because
    /// ParseExistingBehaviour matches whole strings and throws on anything else.
    /// </summary>
    private const string EXISTING_BEHAVIOUR_NEW_VERSION = "New Version";

    private static readonly string[] FIELD_TYPES = [STRING_FIELD_TYPE];
    private static readonly string[] FILE_EXTENSIONS = [CSV_FILE_EXTENSION, TXT_FILE_EXTENSION];
    private static readonly string[] TEXT_ENCODINGS = [DEFAULT_TEXT_ENCODING, UTF8_TEXT_ENCODING];
    private static readonly string[] EXISTING_BEHAVIOURS = [EXISTING_BEHAVIOUR_OVERWRITE, EXISTING_BEHAVIOUR_APPEND, EXISTING_BEHAVIOUR_NEW_VERSION];
    /// <summary>
    /// Anchored only at the start, so text after Column[m] is ignored: "header[1]:column[2]:Name"
    /// still matches, because IgnoreCase is set.
    /// </summary>
    private readonly Regex _headerFieldRegex = new("^Header\\[(?<line>[0-9]+)\\]:Column\\[(?<column>[0-9]+)\\]", RegexOptions.IgnoreCase);
    private readonly Regex _dataFieldRegex = new("^Line\\[(?<line>[0-9]+)\\]:Column\\[(?<column>[0-9]+)\\](:(?<name>.*))?$", RegexOptions.IgnoreCase);

    /// <summary>
    /// Registers the action's settings with their defaults (UTF8 encoding, Overwrite, quoting on,
    /// header and copy off) and always reports success.
    /// </summary>
    public bool SettingDefinitions(IContext context, ISettings upload_settings)
    {
        upload_settings.AddBrowseSetting(OUTPUT_FOLDER_PARAM_ID, "Folder Path",
            "Enter the folder path to output the CSV file to, or leave blank to use the upload document's folder",
            ConnectorBrowseButtons.Folder);
        upload_settings.AddTextSetting(OUTPUT_BASE_FILENAME_PARAM_ID, "Base Filename",
            "Enter the base name to use for the output CSV file, or leave blank to use the upload document's base name");
        upload_settings.AddListSetting(OUTPUT_FILE_EXTENSION_PARAM_ID, "File Extension",
            "Enter the extension to use for the output CSV file, or leave blank to use the default CSV extension",
            ConnectorEditModes.Enabled, CSV_FILE_EXTENSION, FILE_EXTENSIONS);
        upload_settings.AddListSetting(OUTPUT_TEXT_ENCODING_PARAM_ID, "Text Encoding",
            "Select the text encoding to use for the output CSV file", ConnectorEditModes.Locked, UTF8_TEXT_ENCODING,
            TEXT_ENCODINGS);
        upload_settings.AddCheckBoxSetting(CREATE_HEADER_PARAM_ID, "Create Header Row",
            "Check this option to create a header row in the output CSV file using the target field names",
            "true", "false", false);
        upload_settings.AddCheckBoxSetting(COPY_DOCUMENT_PARAM_ID, "Copy Document",
            "Check this option to copy the upload document to the output folder", "true", "false", false);

        upload_settings.AddCheckBoxSetting(USE_TMP_EXTENSION, "Use TMP Extension During Transfer",
            "Check this to use .tmp extension when copying the document to the output folder", "true", "false", false);

        upload_settings.AddListSetting(EXISTING_BEHAVIOUR_PARAM_ID, "Existing Behaviour",
            "Select the behaviour for handling existing CSVs", ConnectorEditModes.Locked,
            EXISTING_BEHAVIOUR_OVERWRITE,
            EXISTING_BEHAVIOURS);

        upload_settings.AddCheckBoxSetting(QUOTE_FIELDS, "Quote Fields",
            "Check this option to surround each field with double quotes", "true", "false", true);

        return true;
    }

    public ActionResult GetBuiltinUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings,
        IFieldSetDefinition upload_field_set)
    {
        // Only the String type is offered, and arbitrary names let users type the Header[...] and
        // Line[...] names that the regexes parse.
        upload_field_set.AvailableFieldTypes = FIELD_TYPES;
        upload_field_set.AllowArbitraryFieldNameEntry = true;
        return ActionResult.Success;
    }

    public ActionResult GetCustomUploadFields(IContext context, ISettings connection_settings, ISettings upload_settings,
        IFieldSet current_field_set, ICustomFields custom_fields)
    {
        return ActionResult.NotSupported; // None
    }

    public ActionResult BrowseStaticFieldValue(IContext context, ISettings connection_settings,
        ISettings upload_settings, IFieldSet current_field_set,
        string field_name, ref string field_value)
    {
        return ActionResult.NotSupported; // Not supported
    }

    public ActionResult UploadDocument(IContext context,
        ISettings connection_settings, ISettings upload_settings,
        IFieldSet upload_field_set, string document_path,
        string index_file_path,
        IDocumentReferenceCollection document_references, IDocumentInfo document_info)
    {
        try
        {
            // LoadSettings throws on an unknown Existing Behaviour value; the catch below turns
            // that into an Error result.
            var settings = LoadSettings(context, upload_settings);

            // With at least one field, at least one data row exists whenever no header fields
            // exist, which CreateHeaderRowsFromDataRows relies on.
            if (!upload_field_set.Fields.Any())
            {
                context.Logger.LogWarning("CSV Creator requires one or more upload fields to be defined");
                context.LogUserErrorMessage("CSV Creator requires one or more upload fields to be defined.");
                return ActionResult.Error;
            }

            if (string.IsNullOrEmpty(settings.OutputFolder))
            {
                context.Logger.LogDebug("Using upload document folder path");
                settings.OutputFolder = Path.GetDirectoryName(document_path);
            }

            if (string.IsNullOrEmpty(settings.OutputBaseFilename))
            {
                context.Logger.LogDebug("Using upload document base filename");
                settings.OutputBaseFilename = Path.GetFileNameWithoutExtension(document_path);
            }

            // LoadSettings already stripped leading dots, so a setting of just "." also ends up
            // here and gets the csv default.
            if (string.IsNullOrEmpty(settings.OutputFileExtension))
            {
                context.Logger.LogDebug("Defaulting to CSV file extension");
                settings.OutputFileExtension = CSV_FILE_EXTENSION;
            }

            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(settings.OutputFolder))
            {
                context.Logger.LogInformation("Creating directory '" + settings.OutputFolder + "'");
                Directory.CreateDirectory(settings.OutputFolder!);
            }

            // Each field lands in exactly one of the two lists, because ExtractDataItems skips
            // names that match the header pattern.
            var headerValues = ExtractHeaderItems(upload_field_set);
            var dataValues = ExtractDataItems(upload_field_set);
            var dataRows = CreateDataRows(context.Logger, dataValues);
            // Header rows are built only when the option is on; the append path never writes them
            // even when they are built.
            var headerRows = !settings.CreateHeader
                ? Array.Empty<CsvHeaderRow>()
                : CreateHeaderRows(context.Logger, headerValues, dataRows);

            // A folder "out", base "inv" and extension "csv" give out/inv.csv, which is also the
            // reference stored below.
            var fileBaseName = Path.Combine(settings.OutputFolder,
                settings.OutputBaseFilename + "." + settings.OutputFileExtension);

            // For New Version, the path is replaced by whatever GenerateVersionedFilePath returns,
            // and that path is then written with CreateFile.
            if(settings.ExistingBehaviour == ExistingBehaviours.NewVersion)
            {
                fileBaseName = new UniqueFilePathGenerator(context.Logger).GenerateVersionedFilePath(fileBaseName, 0);
            }

            var csvWriter
                = !settings.QuoteFields
                    ? (CsvWriter)new UnquotedCsvWriter()
                    : new QuotedCsvWriter();
            
            // Append applies only when the file already exists; otherwise every behaviour creates
            // the file, with headers if they were requested.
            if (settings.ExistingBehaviour == ExistingBehaviours.Append && File.Exists(fileBaseName))
            {
                AppendFile(context, fileBaseName, settings.OutputTextEncoding, csvWriter, dataRows);
            }
            else
            {
                CreateFile(context, fileBaseName, settings.OutputTextEncoding, csvWriter, headerRows, dataRows);
            }
            
            if (settings.CopyDocument)
            {
                // The copy keeps the CSV's folder and base name but takes the document's
                // extension, so out/inv.csv with doc.pdf copies to out/inv.pdf.
                var destinationFile = Path.ChangeExtension(fileBaseName, Path.GetExtension(document_path));
                CopyDocument(context.Logger, document_path, destinationFile, settings.UseTmpExtensionDuringTransfer);
            }

            context.Logger.LogInformation("Create successful");
            context.Logger.LogDebug("Document ID = " + fileBaseName);
            // The final CSV path, including any version change, is used as the key and as every
            // display value of the DOCID reference.
            document_references.Add("DOCID", "Document ID", fileBaseName, fileBaseName, fileBaseName,
                DocumentReferenceTypes.Key);
            return ActionResult.Success;
        }
        catch (Exception ex)
        {
            // Any failure, including bad settings, I/O errors or int.Parse overflow on huge line
            // numbers, is logged and reported as an Error result.
            context.Logger.LogWarning(ex, ex.ToString());
            context.LogUserErrorMessage($"UploadDocument Ex: {ex.Message}");
            return ActionResult.Error;
        }
    }

    private static void CreateFile(IContext context, string target_file_path,
        Encoding output_text_encoding, CsvWriter csv_writer, IList<CsvHeaderRow> header_rows, IList<CsvDataRow> data_rows)
    {
        context.Logger.LogInformation("Creating file '" + target_file_path + "'");
        // FileMode.Create truncates an existing file, which is how Overwrite and New Version
        // replace content; FileShare.None blocks other access while writing.
        using var sourceFileStream = new FileStream(target_file_path, FileMode.Create, FileAccess.Write, FileShare.None);
        using var writer = new StreamWriter(sourceFileStream, output_text_encoding);
        var sortedHeaderLines = header_rows.OrderBy(i => i.LineNo);
        foreach (var lineItems in sortedHeaderLines)
        {
            context.Logger.LogInformation("Writing header line");
            var orderedItems = lineItems.SortedItems
                .Select(i => i.HeaderName)
                .ToArray();
            csv_writer.WriteLine(writer, orderedItems);
        }

        var sortedDataLines = data_rows.OrderBy(i => i.LineNo);
        foreach (var lineItems in sortedDataLines)
        {
            context.Logger.LogInformation($"Writing data line #{lineItems.LineNo}");
            // Data cells are written in the order SortedItems gives; only the Value is written,
            // not the name.
            var orderedItems = lineItems.SortedItems
                .Select(i => i.Value)
                .ToArray();
            csv_writer.WriteLine(writer, orderedItems);
        }
    }

    private static void AppendFile(IContext context, string target_file_path, Encoding output_text_encoding, 
        CsvWriter csv_writer, IList<CsvDataRow> data_rows)
    {
        
        // Reusing the encoding detected from the existing file keeps the appended text consistent
        // with the existing file's encoding, and the setting is used only when no encoding is
        // detected.
        var text_encoding = FileUtil.DetectEncodingOrNull(target_file_path) ?? output_text_encoding;
        context.Logger.LogInformation("Appending file '" + target_file_path + "'");
        using var sourceFileStream = new FileStream(target_file_path, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
        // Seeking before creating the StreamWriter matters: the writer emits an encoding preamble
        // only at position 0, so appended rows get no byte-order mark in the middle of the file.
        sourceFileStream.Seek(0, SeekOrigin.End);
        using var writer = new StreamWriter(sourceFileStream, text_encoding);
        var sortedDataLines = data_rows.OrderBy(i => i.LineNo);
        foreach (var lineItems in sortedDataLines)
        {
            context.Logger.LogInformation($"Writing data line #{lineItems.LineNo}");
            var orderedItems = lineItems.SortedItems
                .Select(i => i.Value)
                .ToArray();
            csv_writer.WriteLine(writer, orderedItems);
        }
    }

    /// <summary>
    /// Copies directly, or through a temporary name when the transfer option is set.
    /// </summary>
    private static void CopyDocument(ILogger? logger, string source_file, string target_file, bool use_tmp_extension_during_transfer)
    {
        if (use_tmp_extension_during_transfer)
        {
            CopyDocumentWithTmpExtensionDuringTransfer(logger, source_file, target_file);
        }
        else
        {
            CopyDocumentInternal(logger, source_file, target_file);
        }
    }

    private static void CopyDocumentWithTmpExtensionDuringTransfer(ILogger? logger, string source_file, string target_file)
    {
        // The suffix goes after the full name, so out/inv.pdf is written as out/inv.pdf.tmp and
        // only appears under its real name once complete.
        var tmpFilePath = target_file + ".tmp";
        CopyDocumentInternal(logger, source_file, tmpFilePath);
        logger.LogInformation($"Renaming temporary file '{tmpFilePath}' to '{target_file}'");
        // File.Move without an overwrite flag throws if the target already exists, unlike the
        // direct copy, which overwrites.
        File.Move(tmpFilePath, target_file);
    }

    private static void CopyDocumentInternal(ILogger? logger, string source_file, string target_file)
    {
        // FileInfo is used only to log the source size before copying.
        var sourceFileInfo = new FileInfo(source_file);

        logger.LogInformation($"Copying document to '{target_file}'. FileLength=" +
                              Connectors.Shared.Core.Environment.ByteFormatter.FormatValue(sourceFileInfo.Length));

        File.Copy(source_file, target_file, true);
    }

    private IReadOnlyList<CsvHeaderValue> ExtractHeaderItems(IFieldSet upload_field_set)
    {
        var list = new List<CsvHeaderValue>();
        foreach (var field in upload_field_set.Fields)
        {
            if (_headerFieldRegex.IsMatch(field.Name))
            {
                var m = _headerFieldRegex.Match(field.Name);
                // The header text comes from the field's value, not its name; the name only
                // supplies the position.
                list.Add(new CsvHeaderValue
                {
                    LineNo = int.Parse(m.Groups["line"].Value),
                    ColumnNo = int.Parse(m.Groups["column"].Value),
                    HeaderName = field.Value
                });
            }
        }

        return list;
    }

    private IReadOnlyList<CsvDataValue> ExtractDataItems(IFieldSet upload_field_set)
    {
        var list = new List<CsvDataValue>();
        foreach (var field in upload_field_set.Fields)
        {
            if (_headerFieldRegex.IsMatch(field.Name))
                continue;

            if (_dataFieldRegex.IsMatch(field.Name))
            {
                var m = _dataFieldRegex.Match(field.Name);
                list.Add(new CsvDataValue
                {
                    LineNo = int.Parse(m.Groups["line"].Value),
                    ColumnNo = int.Parse(m.Groups["column"].Value),
                    HeaderName = m.Groups["name"]?.Value,
                    Value = field.Value
                });
            }
            else
            {
                list.Add(new CsvDataValue
                {
                    LineNo = 1, ColumnNo = 0, HeaderName = field.Name, Value = field.Value
                });
            }
        }

        return list;
    }

    /// <summary>
    /// Groups values by LineNo, keeping rows in first-seen order; each value is added to the row
    /// found by a linear search over existing rows.
    /// </summary>
    private static List<CsvDataRow> CreateDataRows(ILogger? logger, IReadOnlyList<CsvDataValue> data_items)
    {
        logger.LogInformation("Constructing data lines");

        var allRows = new List<CsvDataRow>();
        foreach (var dataItem in data_items)
        {
            var existingRow = allRows.FirstOrDefault(row => row.LineNo == dataItem.LineNo);
            if (existingRow == null)
            {
                existingRow = new CsvDataRow { LineNo = dataItem.LineNo };
                allRows.Add(existingRow);
            }
            existingRow.Items.Add(dataItem);
        }

        return allRows;
    }

    private static IList<CsvHeaderRow> CreateHeaderRows(ILogger? logger, IReadOnlyList<CsvHeaderValue> header_items, IReadOnlyList<CsvDataRow> data_rows)
    {
        // Explicit Header[...] fields win; only when none exist are header names taken from the
        // data fields.
        return header_items.Any()
            ? CreateHeaderRowsFromHeaderItems(header_items, logger)
            : CreateHeaderRowsFromDataRows(data_rows, logger);
    }

    /// <summary>
    /// Groups header values by LineNo in the same way as CreateDataRows, so several header lines
    /// are possible.
    /// </summary>
    private static IList<CsvHeaderRow> CreateHeaderRowsFromHeaderItems(IReadOnlyList<CsvHeaderValue> header_items, ILogger? logger)
    {
        logger.LogInformation("Constructing header lines");

        var allRows = new List<CsvHeaderRow>();
        foreach (var headerItem in header_items)
        {
            var existingRow = allRows.FirstOrDefault(row => row.LineNo == headerItem.LineNo);
            if (existingRow == null)
            {
                existingRow = new CsvHeaderRow { LineNo = headerItem.LineNo };
                allRows.Add(existingRow);
            }
            existingRow.Items.Add(headerItem);
        }

        return allRows;
    }

    private static IList<CsvHeaderRow> CreateHeaderRowsFromDataRows(IReadOnlyList<CsvDataRow> data_rows, ILogger? logger)
    {
        logger.LogDebug("Getting header names from data fields");

        var headerRows = new List<CsvHeaderRow>();
        var firstRow = new CsvHeaderRow();

        // First() cannot fail here: this branch runs only with no header fields, and
        // UploadDocument requires at least one field, so a data row exists.
        foreach (var item in data_rows.First().SortedItems)
        {
            firstRow.Items.Add(new CsvHeaderValue
            {
                LineNo = 1,
                ColumnNo = item.ColumnNo,
                HeaderName = item.HeaderName,
            });
        }

        headerRows.Add(firstRow);
        return headerRows;
    }
    /// <summary>
    /// Placeholders are expanded only in the folder, base name and extension; the other values are
    /// read as stored.
    /// </summary>
    private static CreateCsvSettings LoadSettings(IContext context, ISettings action_settings)
    {
        return new CreateCsvSettings
        {
            OutputFolder = context.ReplacePlaceholders(action_settings[OUTPUT_FOLDER_PARAM_ID].Value),
            OutputBaseFilename = context.ReplacePlaceholders(action_settings[OUTPUT_BASE_FILENAME_PARAM_ID].Value),
            OutputFileExtension = context.ReplacePlaceholders(action_settings[OUTPUT_FILE_EXTENSION_PARAM_ID].Value).TrimStart('.'),
            OutputTextEncoding = ParseEncoding(context, action_settings[OUTPUT_TEXT_ENCODING_PARAM_ID].Value),
            CreateHeader = action_settings[CREATE_HEADER_PARAM_ID].Checked,
            CopyDocument = action_settings[COPY_DOCUMENT_PARAM_ID].Checked,
            UseTmpExtensionDuringTransfer = action_settings[USE_TMP_EXTENSION].Checked,
            ExistingBehaviour = ParseExistingBehaviour(action_settings[EXISTING_BEHAVIOUR_PARAM_ID].Value),
            QuoteFields = action_settings[QUOTE_FIELDS].Checked
        };
    }

    /// <summary>
    /// Maps the list text to the enum by exact match; anything else, including an empty value,
    /// throws.
    /// </summary>
    private static ExistingBehaviours ParseExistingBehaviour(string existing_value)
    {
        return existing_value switch
        {
            EXISTING_BEHAVIOUR_APPEND => ExistingBehaviours.Append,
            EXISTING_BEHAVIOUR_NEW_VERSION => ExistingBehaviours.NewVersion,
            EXISTING_BEHAVIOUR_OVERWRITE => ExistingBehaviours.Overwrite,
            _ => throw new Exception($"Unsupported Existing Behaviour option '{existing_value}'")
        };
    }

    /// <summary>
    /// Only the two listed names are recognised; an empty or unknown value falls through to
    /// Encoding.Default, and only the unknown case is logged at information level.
    /// </summary>
    private static Encoding ParseEncoding(IContext context, string encoding)
    {
        switch (encoding)
        {
            case DEFAULT_TEXT_ENCODING:
                return Encoding.Default;

            // Encoding.UTF8 emits a byte-order mark when a new file is created.
            case UTF8_TEXT_ENCODING:
                return Encoding.UTF8;

            default:
            {
                if (string.IsNullOrEmpty(encoding))
                {
                    context.Logger.LogDebug("Defaulting to Default text encoding");
                    break;
                }

                context.Logger.LogInformation("'" + encoding +
                                              "' is not a valid encoding - Using Default text encoding instead");
                break;
            }
        }

        return Encoding.Default;
    }
}
