/*
 * Turns the values captured for one KFI document into output artefacts. CreateOutput makes empty
 * per-field and per-group output slots. PrepareOutput fills those slots from the context, updates
 * the session's retained values and picks folder, file-name and PDF settings for the chosen output
 * action. For a normal output it also captures zone images, markup and redactions. ProcessOutput
 * then reads the prepared Fields to write either KFI index files (plus grid files) or an exception
 * index file, moves zone images and runs output SQL statements. Each failure result carries the
 * files already written, which DiscardIndexFiles and DiscardOutputDocument can remove.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Placeholders;
using PriraTor.Core.Extensions;
using PriraTor.Core.IO;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Kfis.Contexts.Extensions;
using PriraTor.Core.Kfis.Odbc;
using PriraTor.Core.Kfis.Output;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Data;
using PriraTor.Interfaces;
using PriraTor.IO;
using PriraTor.Kfis;
using PriraTor.Kfis.Data;
using PriraTor.Kfis.Managers;
using PriraTor.Kfis.Models;
using PriraTor.Kfis.Output;
using PriraTor.Kfis.Placeholders;
using PriraTor.Kfis.Session;
using PriraTor.Placeholders;
using PriraTor.Primitives.Formatting;
using PriraTor.Recognition.Models;
using PriraTor.Xml;
using Microsoft.Extensions.Logging;
using System.Text;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Kfis.Managers;

/// <summary>
/// Holds no state of its own. PrepareOutput registers a handler on the caller's PlaceholderReplacer
/// and writes to the session, while the index-file builders register their handlers only on clones.
/// </summary>
public static class KfiOutputManager
{
    /// <summary>
    /// The two arrays line up by position with kfi_context.Fields and Groups, and later code
    /// reaches them through each context's Index. The entries start blank until PrepareOutput fills
    /// them.
    /// </summary>
    public static KfiOutput CreateOutput(KfiContext kfi_context)
    {
        return new KfiOutput
        {
            KfiConfiguration = kfi_context.KfiConfiguration,
            Fields = kfi_context.Fields.Select(f => new FieldOutput()).ToArray(),
            Groups = kfi_context.Groups.Select(g => new GroupOutput()).ToArray(),
        };
    }

    /// <summary>
    /// Runs four steps in a fixed order: zone file names, index or exception files, zone image
    /// move, then SQL. It stops at the first failure, and every failure result carries whatever
    /// index files were already written so the caller can discard them.
    /// </summary>
    public static KfiOutputResult ProcessOutput(
        KfiContext kfi_context,
        KfiOutput kfi_output,
        PlaceholderReplacer placeholder_replacer,
        KfiOutputSettings output_settings,
        IWrappedWindowReference? owner,
        AppContext app_context,
        ILogger logger)
    {
        var output_document_name = output_settings.SaveFileName;
        
        // Wraps the replacer in a delegate, so the KfiOutputUtil helpers see every handler
        // registered on it so far, including those PrepareOutput added.
        ReplacePlaceholdersDelegate replacePlaceholdersCallback =
            text => placeholder_replacer.Replace(text);

        // Zone file names are set on the shared Fields array before the index-file and move steps
        // below, which take that same array.
        KfiOutputUtil.SetZoneFileNames(output_document_name, kfi_output.KfiConfiguration, kfi_output.Fields, replacePlaceholdersCallback, logger);

        // ----------------------------------------------------------------------------
        IReadOnlyList<KfiOutputIndexFile>? index_files = null;
        IReadOnlyList<GridOutputIndexFile>? grid_index_files = null;
        ExceptionIndexFile? exceptions_index_file = null;

        // Any IndexesOutputType other than KfiOutputIndexFiles goes to the exception branch, so
        // grid index files are produced only in this branch.
        if (output_settings.IndexesOutputType == IndexesOutputType.KfiOutputIndexFiles)
        {
            var build_index_files_result = BuildIndexFiles(kfi_context.KfiConfiguration, kfi_context, kfi_output, placeholder_replacer, output_settings, app_context, logger);
            if (build_index_files_result.success)
            {
                index_files = build_index_files_result.index_files;
                grid_index_files = build_index_files_result.grid_index_files;
            }
            else
            {
                // On failure the partial lists from BuildIndexFiles are passed through unchanged,
                // so index files written before the error can still be discarded.
                return new KfiOutputResult
                {
                    Success = false,
                    IndexFiles = build_index_files_result.index_files,
                    GridIndexFiles = build_index_files_result.grid_index_files,
                    FailureReason = build_index_files_result.error_message
                };
            }
        }
        else
        {
            var build_exception_index_files_result = BuildExceptionIndexFiles(kfi_context.KfiConfiguration, kfi_output, placeholder_replacer, output_settings, logger);
            if (build_exception_index_files_result.success)
            {
                exceptions_index_file = build_exception_index_files_result.exception_index_file;
            }
            else
            {
                // index_files is always null here because this branch never builds KFI index
                // files, so only the exception file is reported.
                return new KfiOutputResult
                {
                    Success = false,
                    IndexFiles = index_files,
                    ExceptionIndexFile = build_exception_index_files_result.exception_index_file,
                    FailureReason = build_exception_index_files_result.error_message
                };
            }
        }

        // ----------------------------------------------------------------------------
        if (!KfiOutputUtil.MoveZoneImageFiles(kfi_output.KfiConfiguration, kfi_output.Fields, output_settings.DestinationFolder, output_settings.ZoneFileNameConflictHandler, replacePlaceholdersCallback, owner, logger))
        {
            // Reached only after the index files succeeded, so the written files are reported for
            // cleanup along with the failure.
            return new KfiOutputResult { Success = false, IndexFiles = index_files, GridIndexFiles = grid_index_files, ExceptionIndexFile = exceptions_index_file, FailureReason = "Move zone images failed" };
        }


        // ----------------------------------------------------------------------------
        // KfiOdbc - this must go after output index files to ensure any new batch name is as expected
        if (ExecuteOutputSqlCommands(kfi_context, output_settings.PageIndex, placeholder_replacer,
            app_context, logger) is { success:false } sql_output_result)
        {
            return new KfiOutputResult
            {
                Success = false,
                IndexFiles = index_files,
                GridIndexFiles = grid_index_files,
                ExceptionIndexFile = exceptions_index_file,
                FailureReason = sql_output_result.error_message
            };
        }

        return new KfiOutputResult
        { 
            Success = true,
            IndexFiles = index_files,
            GridIndexFiles = grid_index_files,
            ExceptionIndexFile = exceptions_index_file
        };
    }

    /// <summary>
    /// Copies per-field values, flags and recognition details into kfi_output, updates retained
    /// values in the session and fills a PrepareOutputResult that tells the caller how to write the
    /// document. The image, markup and redaction work happens only for the Output action. Any
    /// exception is logged and returned as ErrorMessage.
    /// </summary>
    public static PriraTor.Kfis.Managers.PrepareOutputResult PrepareOutput(
        AppContext app_context,
        KfiContext kfi_context,
        KfiOutput kfi_output,
        PrepareKfiOutputContext prepare_context,
        PlaceholderReplacer placeholder_replacer,
        IEventNotifier event_notifier,
        ILogger logger)
    {
        try
        {
            // The result starts as a success with empty PDF metadata, so each action below only
            // sets what differs from that.
            PrepareOutputResult result = new PrepareOutputResult();
            result.PdfDocumentProperties = new PdfMetadata();
            result.Success = true;

            // Registered on the caller's replacer, not a clone, so the handler stays available to
            // later replacements such as those in ProcessOutput. DateTime.Now is read once, so
            // every placeholder for this document sees the same moment.
            placeholder_replacer.RegisterHandler(new DocumentProcessedDateTimePlaceholderHandler(DateTime.Now));

            ReplacePlaceholdersDelegate placeholderReplacerCallback =
                text => placeholder_replacer.Replace(text);

            // commit field values to output and update field retain states
            foreach (var field_context in kfi_context.Fields)
            {
                KfiFieldConfiguration field_config = field_context.FieldConfiguration;
                // kfi_output.Fields was built by position from kfi_context.Fields, so the field's
                // Index selects its matching output slot.
                var field_output = kfi_output.Fields[field_context.Index];

                // The session field keeps retain state beyond this document, and it is updated
                // from the field state further down.
                IKfiFieldSession field_session = kfi_context.Session.Fields[field_context.Index];

                // Grid fields sent to a separate file get no OutputValue here, because their
                // values go to the grid file written by OutputGridIndexFiles.
                if (field_config.IsGrid)
                {
                    // if grids go to separate files, then output field values will be written to the grid file
                    if (!field_config.GridOutputToSeparateFile)
                    {
                        // A null grid value becomes an empty string before formatting, so the
                        // formatter never receives null.
                        string val = field_context.GridFieldValue() ?? string.Empty;
                        // handle format string
                        field_output.OutputValue = 
                            KfiOutputUtil.FormatFieldOutputValue(field_context.FieldConfiguration, val, placeholderReplacerCallback, logger);
                    }
                }
                else
                {
                    // handle format string
                    field_output.OutputValue = 
                        KfiOutputUtil.FormatFieldOutputValue(field_context.FieldConfiguration, field_context.State.FieldValue, placeholderReplacerCallback, logger);
                }

                // True only when the Exceptions collection exists and has at least one entry; a
                // null collection counts as no exception.
                field_output.FieldException = field_context.State.Exceptions?.Any() == true;
                field_output.GridResult = field_context.State.GridResult;
                field_output.QueryResults = field_context.State.QueryResults;
                field_output.RecognitionConfidence = field_context.State.RecognitionConfidence;
                field_output.SelectedRow = field_context.State.SelectedRow;
                field_output.ZoneFillPercentage = field_context.State.ZoneFillPercentage;

                // UseAsPartOfPdfProperty is a flags value, so one field may feed several PDF
                // properties at once; an empty output value adds nothing.
                if (field_config.UseAsPartOfPdfProperty != KfiPdfPropertyTargets.None)
                {
                    result.PdfDocumentProperties ??= new PdfMetadata();
                    ApplyFieldValueToPdfProperty(result.PdfDocumentProperties, field_config.UseAsPartOfPdfProperty, field_output.OutputValue ?? string.Empty, logger);
                }

                // The session is written only when the retain flag or the value changed. For
                // example, a field with Retain set and value "INV-1", over a session holding
                // Retain false, leaves the session with Retain true, RetainedValue "INV-1" and
                // that value's source information.
                if (field_session.Retain != field_context.State.Retain ||
                    field_session.RetainedValue != field_context.State.FieldValue)
                {
                    field_session.Retain = field_context.State.Retain;
                    if (field_session.Retain)
                    {
                        field_session.RetainedValue = field_context.State.FieldValue;
                        field_session.RetainedValueSourceInformation = field_context.State.ValueSourceInformation;
                    }
                    else
                    {
                        // Turning retain off clears both the value and its source, so a later
                        // document cannot inherit a stale value.
                        field_session.RetainedValue = null;
                        field_session.RetainedValueSourceInformation = FieldSourceInformation.None();
                    }
                }
            }

            // Logged after the loop so the log shows the formatted output values, not the raw
            // field values.
            LogFieldValues(kfi_output.KfiConfiguration, kfi_output.Fields, logger);

            // commit group values to output
            foreach (var group in kfi_context.Groups)
            {
                var group_context = kfi_context.Groups[group.Index];

                var group_output = kfi_output.Groups[group.Index];
                // A group with no validation result counts as not ignored.
                group_output.Ignored = group_context.ValidationResult?.Ignored ?? false;
            }

            // An action not listed here leaves the result as the default success with no folder,
            // name or output type set.
            switch (prepare_context.OutputAction)
            {
                // A deleted document is either skipped entirely or, when RetainDeletedImages is
                // set, kept as a plain PDF under a "Deleted" child folder without discards, image
                // operations or markup.
                case KfiOutputActions.DeleteOutputFile:

                    if (kfi_context.KfiConfiguration.RetainDeletedImages)
                    {
                        result.SkipDiscardPages = true;
                        result.SkipImageOperations = true;
                        result.SkipMarkup = true;

                        result.DocumentOutputType = DocumentOutputTypes.GeneratePdfWithChildFolder;

                        // With RunFieldValidationFirst the deleted copy uses the same additional
                        // folder path and file-name fields as a normal output, nested under
                        // "Deleted". Otherwise only the bare "Deleted" folder is used and no name
                        // suffix is set.
                        if (kfi_context.KfiConfiguration.RunFieldValidationFirst)
                        {
                            result.ChildFolderPath = PathUtil.Combine("Deleted",
                                KfiOutputUtil.BuildAdditionalFolderPath(
                                    kfi_output.KfiConfiguration, kfi_output.Fields, placeholderReplacerCallback, logger));
                            result.BaseFileNameDelimiter = kfi_context.KfiConfiguration.OutputFileNameFieldDelimiter;
                            result.BaseFileNameSuffix =
                                KfiOutputUtil.BuildKfiFileName(
                                    KfiOutputUtil.GetFileNameFields(kfi_context.KfiConfiguration).ToArray(), kfi_context.KfiConfiguration, kfi_output.Fields, string.Empty, placeholderReplacerCallback, "output",
                                    logger);
                        }
                        else
                        {
                            result.ChildFolderPath = "Deleted";
                        }
                    }
                    else
                    {
                        result.SkipOutput = true;
                    }

                    break;

                // Exception routing builds its name from the exception file-name fields and sets
                // no ChildFolderPath. Whether markup is skipped follows SkipMarkupWhenRouting.
                case KfiOutputActions.SendToException:

                    result.SkipDiscardPages = true;

                    result.SkipImageOperations = true;
                    result.SkipMarkup = kfi_context.KfiConfiguration.SkipMarkupWhenRouting;

                    result.BaseFileNameDelimiter = kfi_context.KfiConfiguration.OutputFileNameFieldDelimiter;
                    result.BaseFileNameSuffix =
                        KfiOutputUtil.BuildKfiFileName(
                            KfiOutputUtil.GetExceptionFileNameFields(kfi_context.KfiConfiguration).ToArray(), kfi_context.KfiConfiguration, kfi_output.Fields, string.Empty, placeholderReplacerCallback, "exception",
                            logger);

                    result.DocumentOutputType = DocumentOutputTypes.GeneratePdfWithChildFolder;
                    break;

                case KfiOutputActions.Output:

                    result.ChildFolderPath = KfiOutputUtil.BuildAdditionalFolderPath(kfi_output.KfiConfiguration, kfi_output.Fields, placeholderReplacerCallback, logger);
                    result.BaseFileNameDelimiter = kfi_context.KfiConfiguration.OutputFileNameFieldDelimiter;
                    result.BaseFileNameSuffix =
                        KfiOutputUtil.BuildKfiFileName(
                            KfiOutputUtil.GetFileNameFields(kfi_context.KfiConfiguration).ToArray(), kfi_context.KfiConfiguration, kfi_output.Fields, string.Empty, placeholderReplacerCallback, "output",
                            logger);
                    // Chooses between keeping the source file's own format and generating a PDF.
                    result.DocumentOutputType = KfiOutputUtil.ShouldOutputOriginalFile(kfi_context, placeholder_replacer, logger)
                        ? DocumentOutputTypes.OriginalFormat
                        : DocumentOutputTypes.GeneratePdfDocument;
                    result.MarkupPageNumberOffset = GetMarkupPageNumberOffset(kfi_context);
                    // Only the first field flagged for routing text is used; with none flagged,
                    // RoutingText stays null.
                    var routing_text_field = kfi_context.Fields.FirstOrDefault(f => f.FieldConfiguration.UseFieldAsRoutingText);
                    result.RoutingText = routing_text_field?.State.FieldValue;
                    break;
            }

            // Zone images, markup and redaction are applied only for a normal output, never for
            // deleted or exception documents.
            if (prepare_context.OutputAction == KfiOutputActions.Output)
            {
                // zone images
                Func<PdfMetadata?> getPdfProperties = () => result.PdfDocumentProperties ?? new PdfMetadata();
                if (!KfiOutputUtil.CaptureZoneImages(app_context, kfi_context,
                        kfi_output, placeholder_replacer,
                        prepare_context.OutputPages, prepare_context.ZoneImagesFolder,
                        prepare_context.ImageRendererFactory,
                        prepare_context.BatchContext,
                        getPdfProperties,
                        event_notifier,
                        logger))
                {
                    // A new result is returned rather than the prepared one, so the folder and
                    // name settings worked out above are dropped on failure.
                    return new PrepareOutputResult
                    {
                        Success = false
                    };
                }

                // zone markup
                var marked_up_fields = kfi_context.Fields.Where(f => f.FieldConfiguration.UseAsMarkup && !f.State.ZoneRectangle.IsEmpty).ToList();
                if (marked_up_fields.Any() &&
                    !KfiOutputUtil.ApplyFieldMarkup(marked_up_fields, placeholder_replacer, prepare_context.OutputPages,
                        prepare_context.PagesToDiscard, 
                        prepare_context.BatchContext, prepare_context.GetTiffImageSaveOptionsCallback, logger))
                {
                    return new PrepareOutputResult
                    {
                        ErrorMessage = "Apply field markup failed"
                    };
                }
                
                // zone redaction
                if (kfi_context.KfiConfiguration.UsingKfiRedactionOnOutputFile(
                    prepare_context.OutputFileNumber))
                {
                    logger.LogInformation("Adding KFI zone redaction on the {AmountOut} output document", Int32Formatting.WithOrdinalSuffix(prepare_context.OutputFileNumber));
                    var redaction_page_result = KfiOutputUtil.AddZoneRedactions(kfi_context, placeholder_replacer, 
                        prepare_context.OutputPages, prepare_context.OutputFileNumber, 
                        prepare_context.BatchContext, prepare_context.GetTiffImageSaveOptionsCallback, 
                        prepare_context.ItemProgressFactory, logger);
                    if (!redaction_page_result.Succeeded)
                    {
                        // A user cancellation gets a fixed message so callers can tell it apart
                        // from a redaction error.
                        if (redaction_page_result.UserCancelled)
                        {
                            return new PriraTor.Kfis.Managers.PrepareOutputResult
                            {
                                ErrorMessage = "User cancelled operation"
                            };
                        }
                        
                        return new PriraTor.Kfis.Managers.PrepareOutputResult
                        {
                            ErrorMessage = redaction_page_result.ErrorMessage
                        };
                    }
                }
            }

            return result;
        }
        catch (Exception ex)
        {
            // Every exception raised during preparation, including from the helpers above, ends up
            // here as a failed result carrying only the message.
            logger.LogError("{ex}", ex);
            return new PriraTor.Kfis.Managers.PrepareOutputResult
            {
                ErrorMessage = ex.Message
            };
        }
    }

    /// <summary>
    /// Used when the KFI decides the written document must be removed.
    /// </summary>
    public static void DiscardOutputDocument(string document_path, ILogger logger)
    {
        logger.LogInformation("Discarding '{Path}' as specified by the KFI", document_path);
        FileDeleter.Instance.Delete(document_path);
    }

    /// <summary>
    /// A null or empty list does nothing and writes no log entry.
    /// </summary>
    public static void DiscardIndexFiles(IReadOnlyList<string>? index_file_paths, ILogger logger)
    {
        if (index_file_paths != null && index_file_paths.Any())
        {
            logger.LogInformation("Discarding KFI output index files");

            // discard the index files
            index_file_paths.SafeDeleteFiles(FileDeleter.Instance);
        }
    }

    /// <summary>
    /// Checks each target flag on its own, so one value can go to several properties. Keywords and
    /// Bookmarks gain one list entry per field, while Author, Title and Subject are joined with a
    /// single space. For example, fields "Smith" then "Jones", both targeting Author, give "Smith
    /// Jones". It returns false only when an exception was logged.
    /// </summary>
    private static bool ApplyFieldValueToPdfProperty(PdfMetadata pdf_properties, 
        KfiPdfPropertyTargets use_as_property, string field_value, ILogger logger)
    {
        // An empty value is skipped but still reported as success, so it adds neither a list entry
        // nor a separating space.
        if (string.IsNullOrEmpty(field_value))
            return true;

        try
        {
            if ((use_as_property & KfiPdfPropertyTargets.Keywords) == KfiPdfPropertyTargets.Keywords)
            {
                if (pdf_properties.Keywords == null)
                    pdf_properties.Keywords = new List<string>();
                pdf_properties.Keywords.Add(field_value);
            }

            if ((use_as_property & KfiPdfPropertyTargets.Bookmark) == KfiPdfPropertyTargets.Bookmark)
            {
                if (pdf_properties.Bookmarks == null)
                    pdf_properties.Bookmarks = new List<string>();
                pdf_properties.Bookmarks.Add(field_value);
            }

            if ((use_as_property & KfiPdfPropertyTargets.Author) == KfiPdfPropertyTargets.Author)
            {
                if (!string.IsNullOrEmpty(pdf_properties.Author))
                {
                    pdf_properties.Author += " ";
                }

                pdf_properties.Author = pdf_properties.Author += field_value;
            }

            if ((use_as_property & KfiPdfPropertyTargets.Title) == KfiPdfPropertyTargets.Title)
            {
                if (!string.IsNullOrEmpty(pdf_properties.Title))
                {
                    pdf_properties.Title += " ";
                }

                pdf_properties.Title = pdf_properties.Title += field_value;
            }

            if ((use_as_property & KfiPdfPropertyTargets.Subject) == KfiPdfPropertyTargets.Subject)
            {
                if (!string.IsNullOrEmpty(pdf_properties.Subject))
                {
                    pdf_properties.Subject += " ";
                }

                pdf_properties.Subject = pdf_properties.Subject += field_value;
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
    /// Pairs output slots with kfi.Fields by position, so both lists must be in the same order.
    /// Grid fields written to separate files are skipped because PrepareOutput gave them no
    /// OutputValue. Errors are logged and swallowed so logging cannot fail preparation.
    /// </summary>
    private static void LogFieldValues(KfiConfiguration kfi, IReadOnlyList<FieldOutput> field_outputs, ILogger logger)
    {
        try
        {
            for (int index = 0; index < field_outputs.Count; index++)
            {
                KfiFieldConfiguration field_config = kfi.Fields[index];
                FieldOutput field_output = field_outputs[index];
                if (!field_config.IsGrid || !field_config.GridOutputToSeparateFile)
                    logger.LogInformation($"KFI - Output value for field '{field_config.Name}' #{index + 1} = {field_output.OutputValue}");
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
        }
    }

    /// <summary>
    /// The document path is DestinationFolder combined with OutputBaseName plus ProfileExtension.
    /// For example, "Doc001" with ".pdf" in folder "C:\Out" gives "C:\Out\Doc001.pdf".
    /// </summary>
    public static PriraTor.Core.Documents.Placeholders.OutputDocumentPlaceholderHandler
        CreateOutputDocumentPlaceholderHandlerFromOutputSettings(KfiOutputSettings output_settings,
            ILogger logger)
    {
        string output_base_name = output_settings.OutputBaseName + output_settings.ProfileExtension;
        var output_placeholder_handler = new PriraTor.Core.Documents.Placeholders.OutputDocumentPlaceholderHandler(
            PathUtil.Combine(output_settings.DestinationFolder, output_base_name),
            output_settings.DestinationFolder, logger);
        return output_placeholder_handler;
    }

    /// <summary>
    /// Writes the KFI index files and, when grids are licensed, the separate grid files. It returns
    /// the index files actually written even on failure, so the caller can remove them.
    /// </summary>
    private static (bool success, IReadOnlyList<KfiOutputIndexFile>? index_files, IReadOnlyList<GridOutputIndexFile>? grid_index_files, string? error_message) BuildIndexFiles(
        KfiConfiguration kfi,
        KfiContext kfi_context,
        KfiOutput kfi_output,
        PlaceholderReplacer placeholder_replacer,
        KfiOutputSettings output_settings,
        AppContext app_context,
        ILogger logger)
    {
        var output_base_name = output_settings.OutputBaseName + output_settings.ProfileExtension;
        var target_document_path = PathUtil.Combine(output_settings.DestinationFolder, output_base_name);

        // Works on a clone so the output-document and index-file handlers do not leak into the
        // caller's replacer.
        var p = placeholder_replacer.Clone();
        p.RegisterHandler(new PriraTor.Core.Documents.Placeholders.OutputDocumentPlaceholderHandler(target_document_path,
            output_settings.DestinationFolder, logger));

        var target_index_files = output_settings.TargetIndexFiles;
        // Index file targets given in the settings are used as they are; only a null or empty list
        // makes them computed here.
        if ((target_index_files == null) || !target_index_files.Any())
        {
            target_index_files = KfiOutputUtil.GetTargetIndexFiles(kfi,
                output_settings.RootFolderPath,
                target_document_path,
                output_settings.PromptedIndexBaseName ?? string.Empty,
                output_settings.SourceDocumentBaseName ?? string.Empty,
                kfi_output,
                p, logger);
            if (target_index_files == null)
            {
                var failure_reason = "Failed to build index file paths";
                logger.LogWarning("{Reason}", failure_reason);
                return (false, null, null, failure_reason);
            }
        }

        // One slot per configured index file, with slot i holding the path of the target whose
        // FileIndex is i, or null. For example, three configured files with targets for 0 and 2
        // give [path0, null, path2].
        var index_file_paths = Enumerable.Range(0, kfi.IndexFiles.Count).Select(i => target_index_files.FirstOrDefault(f => f.FileIndex == i)?.TargetPath).ToArray();
        p.RegisterHandler(new KfiIndexFilesPlaceholderHandler(index_file_paths));

        // The extras folder and base name found here are where grid files go when a field sets no
        // path or name of its own.
        if (!KfiOutputUtil.GetKfiExtrasPath(kfi.IndexFiles, target_index_files, target_document_path, logger,
            out var xml_index_file_extras_folder, out var xml_index_file_extras_base_name))
        {
            var failure_reason = "Failed to get extras path";
            logger.LogWarning("{Reason}", failure_reason);
            return (false, null, null, failure_reason);
        }

        // Lazy means the imported XML index file is read at most once, and only if an index file
        // output asks for it.
        var lazy_imported_xml_document = new Lazy<SimpleXmlDocument?>(() =>
            LoadImportedXmlIndexFileOrNull(kfi_context.DocumentSummary, logger));

        var output_index_files_result = OutputIndexFiles(target_document_path, target_index_files,
            p, lazy_imported_xml_document,
            logger);
        // Converted before the success check so that a partial failure still reports the files
        // already written.
        var index_files =
            output_index_files_result.written_index_files.Select(f => new KfiOutputIndexFile(f.FileIndex, f.TargetPath)).ToArray();
        if (!output_index_files_result.success)
        {
            var failure_reason = "Failed to output index files";
            if (!string.IsNullOrEmpty(output_index_files_result.error_message))
                failure_reason = failure_reason + " due to the error '" + output_index_files_result.error_message.TrimEnd('\n', '\r') + "'";
            logger.LogWarning("{Reason}", failure_reason);
            // The index files written before the failure are returned for the caller to discard.
            return (false, index_files, null, failure_reason);
        }

        // ----------------------------------------------------------------------------
        IReadOnlyList<GridOutputIndexFile>? grid_index_files = null;

        // Without a grid licence, grid fields get no separate files and grid_index_files stays
        // null.
        if (app_context.License.LicensedForGrids)
        {
            // -----------------------------------------------------------------
            // Grid Files
            var p2 = placeholder_replacer.Clone();
            p2.RegisterHandler(new KfiFieldOutputPlaceholderHandler(kfi,
                kfi_output.Groups,
                kfi_output.Fields,
                false, output_settings.DestinationFolder,
                logger));

            var output_grid_index_files_result = OutputGridIndexFiles(kfi_context, kfi_output, xml_index_file_extras_folder,
                    xml_index_file_extras_base_name, p2,
                    logger);
            if (!output_grid_index_files_result.success)
            {
                // A grid failure still returns the index files already written, but reports no
                // grid files.
                return (false, index_files, null, output_grid_index_files_result.error_message);
            }

            grid_index_files = output_grid_index_files_result.written_index_files;
        }

        return (true, index_files, grid_index_files, null);
    }

    /// <summary>
    /// Returns null when the document has no imported index file or it is not an .xml file. A load
    /// failure throws, so the error reaches the code that first reads the Lazy value.
    /// </summary>
    private static SimpleXmlDocument? LoadImportedXmlIndexFileOrNull(IDocumentSummary document, ILogger logger)
    {
        var current_location = document.ImportedIndexFile?.CurrentLocation ?? string.Empty;
        if (!PathUtil.FileHasExtension(current_location, "xml"))
            return null;

        var doc = new SimpleXmlDocument(logger);

        if (!doc.LoadDocumentNode(current_location, true, out var error_message1))
            throw new Exception("Failed to load XML document. Error=" + error_message1);

        return doc;
    }

    /// <summary>
    /// Writes the exception index file only when the configuration has an enabled index file, then
    /// a zone exceptions file when one is required. Both use the path
    /// DestinationFolder\OutputBaseName.txt, and the profile extension is not added to it.
    /// </summary>
    private static (bool success, ExceptionIndexFile? exception_index_file, string? error_message) BuildExceptionIndexFiles(
        KfiConfiguration kfi,
        KfiOutput kfi_output,
        PlaceholderReplacer placeholder_replacer,
        KfiOutputSettings output_settings,
        ILogger logger)
    {
        var output_base_name = output_settings.OutputBaseName + output_settings.ProfileExtension;
        var target_document_path = PathUtil.Combine(output_settings.DestinationFolder, output_base_name);

        var p = placeholder_replacer.Clone();
        p.RegisterHandler(new PriraTor.Core.Documents.Placeholders.OutputDocumentPlaceholderHandler(target_document_path, output_settings.DestinationFolder, logger));

        var exception_index_file_path = PathUtil.Combine(output_settings.DestinationFolder, output_settings.OutputBaseName + ".txt");

        ExceptionIndexFile? exception_index_file = null;

        if (kfi.EnabledIndexFiles().Any())
        {
            if (ExceptionOutputManager.OutputExceptionIndexFile(kfi_output, target_document_path, exception_index_file_path, p, logger))
            {
                exception_index_file = new ExceptionIndexFile(exception_index_file_path);
            }
            else
            {
                var failure_reason = "Failed to generate exception index file";
                logger.LogWarning("{Reason}", failure_reason);
                return (false, null, failure_reason);
            }
        }

        // The zone exceptions file is judged against the exception index path even when no
        // exception index file was written above.
        if (ExceptionOutputManager.ZeFileRequired(kfi, output_settings.ExceptionOutput) && 
            ExceptionOutputManager.OutputZoneExceptionsFile(kfi_output, exception_index_file_path, logger) is { success: false})
        {
            return (false, exception_index_file, "Create zone exceptions file failed");
        }

        return (true, exception_index_file, null);
    }
    
    /// <summary>
    /// Writes the targets one by one and stops at the first failure. The returned list holds only
    /// the targets that succeeded before it, and a thrown exception is reported the same way.
    /// </summary>
    private static
        (bool success, IReadOnlyList<TargetIndexFile> written_index_files, string? error_message) OutputIndexFiles(
            string target_document_path,
            IReadOnlyList<TargetIndexFile> target_index_files,
            PlaceholderReplacer placeholder_replacer,
            Lazy<SimpleXmlDocument?> lazy_imported_xml_document,
            ILogger logger)
    {
        var successful = new List<TargetIndexFile>();
        try
        {
            foreach (var target_file in target_index_files)
            {
                var output_result = target_file.Output(target_document_path, placeholder_replacer, lazy_imported_xml_document);
                if (output_result.IsSuccess)
                {
                    successful.Add(target_file);
                }
                else
                {
                    // Only the first error's message is kept as the failure reason.
                    return (false, successful, output_result.Errors.First().Message);
                }
            }

            return (true, successful, null);
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            return (false, successful, ex.Message);
        }
    }

    /// <summary>
    /// Handles only grid fields set to output to a separate file. Newline-delimited grids are
    /// appended to a text file, while XML grids are generated and are the only ones added to the
    /// returned list. It stops at the first XML failure.
    /// </summary>
    private static (bool success, IReadOnlyList<GridOutputIndexFile> written_index_files, string? error_message) OutputGridIndexFiles
    (
        KfiContext kfi_context,
        KfiOutput kfi_output_state,
        string extras_folder,
        string extras_base_name,
        PlaceholderReplacer placeholder_replacer,
        ILogger logger)
    {
        var written_grid_output_files = new List<GridOutputIndexFile>();

        foreach (var field_context in kfi_context.Fields)
        {
            var kfi_field = field_context.FieldConfiguration;
            var kfi_state = field_context.State;
            if (kfi_field.IsGrid && kfi_field.GridOutputToSeparateFile)
            {
                // The raw field value is used unless the format is newline-delimited, in which
                // case the grid is reformatted row by row through the replacer.
                string text = kfi_state.FieldValue ?? string.Empty;
                if (kfi_field.GridOutputFormat == GridFileFormats.NewlineDelimited)
                {
                    // handle format string
                    text = KfiOutputUtil.FormatGridFieldOutputValue(field_context, v => placeholder_replacer.Replace(v), logger);
                }

                string target_path;
                // A configured file name is used as is; otherwise the name comes from the extras
                // base name with "_Grid" added and an extension chosen by format. Other formats
                // keep whatever extension the base name had.
                if (!string.IsNullOrEmpty(kfi_field.GridOutputSeparateFileName))
                {
                    target_path = kfi_field.GridOutputSeparateFileName;
                }
                else
                {
                    target_path = PathUtil.AppendTextToFilename(extras_base_name, "_Grid");
                    switch (kfi_field.GridOutputFormat)
                    {
                        case GridFileFormats.NewlineDelimited:
                            target_path = Path.ChangeExtension(target_path, ".txt");
                            break;
                        case GridFileFormats.Xml:
                            target_path = Path.ChangeExtension(target_path, ".xml");
                            break;
                    }
                }

                string path;
                if (!string.IsNullOrEmpty(kfi_field.GridOutputSeparateFilePath))
                {
                    path = kfi_field.GridOutputSeparateFilePath;
                }
                else
                {
                    path = extras_folder;
                }

                // Combined before replacement, so placeholders in both the folder and the file
                // name are resolved.
                target_path = PathUtil.Combine(path, target_path);
                target_path = placeholder_replacer.Replace(target_path);

                // create directory in case it doesn't exist
                DirectoryUtil.Create(Path.GetDirectoryName(target_path), logger);

                // Newline Delimited Grid Output, always appending even if file existed before any KFI started
                if (kfi_field.GridOutputFormat == GridFileFormats.NewlineDelimited)
                {
                    // New or empty files are written in the default encoding, and existing files
                    // keep their detected encoding so the appended text matches what is already
                    // there.
                    var encoding = Encoding.Default;

                    // does file exist & not empty
                    // (empty file mostly occurs during development when bad output by programmer from within KFIs).
                    if (File.Exists(target_path) && FileSystemUtil.SafeGetFileSize(target_path, logger) > 0)
                    {
                        encoding = FileUtil.DetectEncoding(target_path);

                        var file_ends_with_empty_line = FileUtil.FileEndsWithEmptyLine(target_path, encoding);

                        // With headers on, the new text's header line is dropped because the file
                        // already has one. For example, with a two-character NewLine and text
                        // "A,B\r\nx,y\r\n", IndexOf gives 3. If the file ends with an empty line
                        // the cut moves to 5, leaving "x,y\r\n"; otherwise the cut stays at 3, and
                        // the kept "\r\n" ends the file's partial last line.
                        if (kfi_field.GridOutputHeaderNames)
                        {
                            // remove header, since this already exists in the file
                            var possibleIndexOfEndOfHeader = text.IndexOf(System.Environment.NewLine);
                            if (file_ends_with_empty_line)
                            {
                                possibleIndexOfEndOfHeader += System.Environment.NewLine.Length;
                            }
                            if (possibleIndexOfEndOfHeader > -1)
                            {
                                // remove all up to and including the new line on the header
                                text = text.Substring(possibleIndexOfEndOfHeader);
                            }
                            else if (!file_ends_with_empty_line)
                            {
                                // a partial line from file is already there, so this newline is the ending line break
                                text = System.Environment.NewLine + text;
                            }
                        }
                        else if (!file_ends_with_empty_line)
                        {
                            // a partial line from file is already there, so this newline is the ending line break
                            text = System.Environment.NewLine + text;
                        }
                    }

                    // append text to file
                    File.AppendAllText(target_path, text, encoding);
                }
                else if (kfi_field.GridOutputFormat == GridFileFormats.Xml)
                {
                    // The output-document placeholders in this clone point at the grid file
                    // itself, not at the main output document.
                    var p = placeholder_replacer.Clone();
                    p.RegisterHandler(new PriraTor.Core.Documents.Placeholders.OutputDocumentPlaceholderHandler(target_path, Path.GetDirectoryName(target_path), logger));

                    if (XmlIndexFileBuilder.GenerateKfiFieldCustomXml(target_path,
                        kfi_field.Index, kfi_context.KfiConfiguration, p, kfi_output_state.Fields, logger))
                    {
                        written_grid_output_files.Add(new GridOutputIndexFile(kfi_field.Index, target_path));
                    }
                    else
                    {
                        var failure_reason = $"Failed to generate separate grid file for field {field_context.Number} '{kfi_field.Name}'";
                        logger.LogWarning("{Reason}", failure_reason);
                        return (false, written_grid_output_files, failure_reason);
                    }
                }
            }
        }

        return (true, written_grid_output_files, null);
    }

    /// <summary>
    /// Runs the output SQL statement of each field set to rebuild its lookup on output, in field
    /// order. The first failed statement stops the loop, and statements already run are not undone.
    /// </summary>
    private static (bool success, string? error_message)  ExecuteOutputSqlCommands(
        KfiContext kfi_context,
        int page_index,
        PlaceholderReplacer placeholder_replacer,
        AppContext app_context,
        ILogger logger)
    {
        foreach (var field_context in kfi_context.Fields)
        {
            var kfi_field = field_context.FieldConfiguration;
            var kfi_state = field_context.State;
            if (kfi_field is { EnableOutputOdbcStatement: true, RebuildOutputOdbcLookupList: OdbcLookupTypes.Output })
            {
                bool execute_sql_statement;
                // With OutputSQLOnFirstSinglePageOnly set, the statement runs only when page_index
                // is 1. For example, page_index 2 logs a skip and moves to the next field.
                if (!kfi_field.OutputSQLOnFirstSinglePageOnly || page_index == 1)
                {
                    logger.LogInformation("Output Document #{Index}, executing output SQL statement", page_index);
                    execute_sql_statement = true;
                }
                else
                {
                    logger.LogInformation("Output Document #{Index}, skipping output SQL statement", page_index);
                    execute_sql_statement = false;
                }

                if (execute_sql_statement)
                {
                    var odbc_settings = KfiOdbc.CreateFieldOdbcOutputSettings(kfi_field, true, placeholder_replacer);

                    // prepare sql query text with specified output placeholders replaced with output values
                    using var query_result = KfiOdbc.ExecuteFieldOdbcLookupReturningPlaceholdersAsync(
                        kfi_context.CreateDataSourceLookupHandlerFactory(placeholder_replacer, logger),
                        odbc_settings,
                        kfi_context.KfiConfiguration,
                        kfi_state.FieldValue,
                        string.Empty,
                        placeholder_replacer,
                        kfi_context.EventNotifier,
                        CancellationToken.None,
                        logger).GetAwaiter().GetResult();
                    if (query_result.Succeeded)
                    {
                        logger.LogInformation($"Execute SQl statement worked ({odbc_settings.SqlStatement})");
                    }
                    else
                    {
                        var failure_reason = $"Execute SQl statement failed ({odbc_settings.SqlStatement})";
                        logger.LogWarning("{Reason}", failure_reason);
                        return (false, failure_reason);
                    }
                }
            }
        }
        // Success returns an empty string, not null, as the message; ProcessOutput reads the
        // message only when success is false.
        return (true, string.Empty);
    }   

    /// <summary>
    /// Returns the value of the first field flagged as the page-number offset whose value parses as
    /// an integer, for example "3" gives 3. A flagged field holding non-numeric text is passed over
    /// and the search continues. With no match the offset is 0.
    /// </summary>
    private static int GetMarkupPageNumberOffset(KfiContext kfi_context)
    {
        foreach (var f_context in kfi_context.Fields)
        {
            if (f_context.FieldConfiguration.UseFieldAsPageNumberOffset &&
                int.TryParse(f_context.State.FieldValue, out var offset))
                return offset;
        }

        return 0;
    }
}
