/*
 * Runs an upload and the chain of uploads configured after it, reading index files (CSV or XML) in
 * lock-step so that each pass takes one record per chain entry. Chain entries are first mapped to
 * index files, with each distinct file opened once and shared by every entry that uses it. A chain
 * entry whose source folder differs from the index files' directory ends the mapping and later
 * runs in folder mode. Each pass processes its records in chain order, passing document references
 * from earlier entries to later ones, then advances and saves every opened file. A finally block
 * deletes uploaded documents not marked to keep and saves the index files.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.IO;
using PriraTor.Core.Settings;
using PriraTor.IO;
using PriraTor.Uploads;
using PriraTor.Placeholders;
using PriraTor.Uploads.InputData;
using PriraTor.Uploads.Logging;
using FluentResults;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Uploads;

/// <summary>
/// Runs one chained upload over index files and returns an UploadResult; its injected services are
/// also handed to the UploadFolderProcessor used for folder-mode chain entries.
/// </summary>
public class UploadIndexFilesProcessor
{
    private readonly ILogger _logger;
    private readonly  PriraTor.Core.Common.AppContext _appContext;
    /// <summary>
    /// Builds the per-record processor for each index record; also passed on to folder-mode
    /// processing.
    /// </summary>
    private readonly UploadRecordFactory _recordFactory;
    private readonly IUploadEvents _eventsHandler;
    private readonly PriraTor.Uploads.Reporting.IErrorReporterFactory _errorReporterFactory;
    private readonly IMemoryServices _memoryServices;

    public UploadIndexFilesProcessor(ILogger logger, Common.AppContext app_context, UploadRecordFactory record_factory, IUploadEvents events_handler, PriraTor.Uploads.Reporting.IErrorReporterFactory error_reporter_factory, IMemoryServices memory_services)
    {
        _logger = logger;
        _appContext = app_context;
        _recordFactory = record_factory;
        _eventsHandler = events_handler;
        _errorReporterFactory = error_reporter_factory;
        _memoryServices = memory_services;
    }

    /// <summary>
    /// Errors are appended to the caller's errors list and new document references to
    /// document_references_list, so both outlive the call; the returned result reports success only
    /// when no error of either kind occurred.
    /// </summary>
    public async Task<UploadResult> UploadFiles(UploadConfiguration target_upload, IEnumerable<string> index_file_paths, string document_folder, bool always_keep_index_file, PlaceholderReplacer placeholder_replacer, IUploadLogAppenderFactory log_appender_factory, List<IIntegrationDocumentReferences> document_references_list, ItemProgress progress, List<IError> errors)
    {
        bool error_occurred = false;
        bool fatal_error_occurred = false;
        // One slot per supplied path, at the same position, so a chain entry's index number picks
        // its file directly; slots are filled only when an entry first needs that file.
        var input_files = Enumerable.Repeat<IUploadIndexFile?>(null, index_file_paths.Count()).ToList();
        // Collects failure messages from every record's appenders across all passes, so they can
        // go to one error report at the end.
        var failure_tracking_log_appender = new FailureTrackingLogAppender();

        try
        {
            _logger.LogInformation("Opening index files for reading in to upload");
            _memoryServices.LogDiagnostics();
            // The chain is materialised once; later steps index into it by position and may
            // shorten it.
            var target_chain = new UploadChainBuilder(_appContext.AppConfig.Uploads, _logger).BuildFor(target_upload).ToList();

            // A chain whose last entry equals its first would loop forever, so it aborts before
            // any file is opened.
            if (target_chain.Count > 1 && target_chain[0] == target_chain.Last())
            {
                _eventsHandler.NotifyUserOfWarning($"Error: A recursive chain upload is defined (the first upload is called again by another upload in the chain - which results in a chain with no end)", $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Recursive Chain Upload Defined");
                errors.Add(new Error("Recursive chain upload defined"));

                return new UploadResult { AbortUpload = true };
            }

            // Positions of non-empty paths: for ["a.csv", "", "c.csv"] this gives [0, 2], so index
            // file #2 counts as disabled.
            var input_files_to_use = index_file_paths.Select((v, i) => string.IsNullOrEmpty(v) ? -1 : i).Where(i => i > -1).ToList();
            var paths_of_input_files = index_file_paths.ToList();

            if (input_files_to_use.Count == 0)
            {
                _eventsHandler.NotifyUserOfWarning("Error: No index files provided to Upload", $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Upload Failed");
                errors.Add(new Error("No index files provided to Upload"));
                _eventsHandler.SetStatus("Upload Failed - No index file provided");

                return new UploadResult { AbortUpload = true };
            }

            var paths_of_document_to_delete = new List<string>();
            var paths_of_document_keep = new List<string>();
            var open_input_files = new List<IUploadIndexFile?>();
            var record_read_pending = false;

            try
            {
                foreach (var upload in target_chain)
                {
                    // Only entries after the first can switch to folder mode here: a null slot is
                    // added for this entry and mapping stops, so this entry runs through
                    // UploadFolderProcessor and the entries after it are dropped by the truncation
                    // below.
                    if (open_input_files.Count > 0 && upload.SourceType == UploadSources.Folder && !PathUtil.AreEqual(Path.GetDirectoryName(paths_of_input_files[input_files_to_use[0]]), placeholder_replacer.Replace(upload.SourceFolder)))
                    {
                        open_input_files.Add(null);

                        break;
                    }

                    var index_file_number = upload.KfiFileIndex;

                    // An explicit index must point at a non-empty path; with two paths, index 1
                    // whose path is empty is reported as disabled, while index 3 is reported as
                    // not defined, both shown one-based.
                    if (index_file_number >= 0 && !input_files_to_use.Contains(index_file_number))
                    {
                        var message = $"Upload '{upload.Name}' is set to use KFI Index File #{index_file_number + 1} which is {(index_file_number < index_file_paths.Count() ? "disabled" : "not defined")}";
                        _eventsHandler.NotifyUserOfWarning($"Error: {message}", $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Upload Failed");
                        errors.Add(new Error(message));
                        _eventsHandler.SetStatus("Upload Failed - Invalid index file number provided");

                        return new UploadResult { AbortUpload = true };
                    }

                    if (index_file_number < 0)
                    {
                        // Entries without an explicit index use the first usable file for the
                        // chain's first entry and the second usable file afterwards; with usable
                        // positions [0, 2], the first entry gets 0 and later ones get 2, and with
                        // only [0] every entry gets 0.
                        index_file_number = open_input_files.Count == 0 || input_files_to_use.Count == 1 ? input_files_to_use[0] : input_files_to_use[1];
                    }

                    // A file shared by several entries is created and opened only once; later
                    // entries reuse the same instance.
                    if (input_files[index_file_number] is null)
                    {
                        IUploadIndexFile? input_file = null;

                        switch (upload.SourceFileType)
                        {
                            case UploadSourceFileTypes.Csv:
                                // The file is opened read-only when either this upload or the
                                // caller asks to keep the index file.
                                var csv_file = new CsvIndexFile(paths_of_input_files[index_file_number], _logger)
                                {
                                    FileDelimiter = upload.FieldDelimiter ?? string.Empty,
                                    ReadBackwards = upload.ReverseFile,
                                    ReadOnly = upload.KeepIndexFile || always_keep_index_file
                                };
                                _logger.LogDebug($"Opening index file #{index_file_number + 1} using delimiter '{csv_file.FileDelimiter}'");
                                input_file = csv_file;

                                break;
                            case UploadSourceFileTypes.Xml:
                                var xml_file = new XmlIndexFile(paths_of_input_files[index_file_number], _logger)
                                {
                                    XPath = upload.DocumentXmlMapping ?? string.Empty,
                                    ReadBackwards = upload.ReverseFile,
                                    ReadOnly = upload.KeepIndexFile || always_keep_index_file
                                };
                                _logger.LogDebug($"Opening index file #{index_file_number + 1} using xpath '{xml_file.XPath}'");
                                input_file = xml_file;

                                break;
                        }

                        // Stored before opening, so the finally block also sees a file whose
                        // opening failed.
                        input_files[index_file_number] = input_file;

                        if (input_file!.OpenFile())
                        {
                            _logger.LogDebug("Opening input file was successful");
                        }
                        else
                        {
                            _eventsHandler.NotifyUserOfWarning($"Error: Failed to open index file #{index_file_number + 1} '{paths_of_input_files[index_file_number]}'", $"{ApplicationInstance.ApplicationInfo.ApplicationName} - Upload Failed");
                            errors.Add(new Error($"Failed to open index file #{index_file_number + 1} '{paths_of_input_files[index_file_number]}'"));
                            _eventsHandler.SetStatus("Upload Failed - Error opening file");

                            return new UploadResult { AbortUpload = true };
                        }
                    }

                    // open_input_files stays aligned with target_chain by position, which the
                    // processing loop depends on.
                    open_input_files.Add(input_files[index_file_number]);
                }

                // Drops the entries after a folder-mode stop so that chain positions and open
                // files match one to one.
                if (open_input_files.Count < target_chain.Count)
                {
                    target_chain = target_chain.Take(open_input_files.Count).ToList();
                }

                var keep_reading_index_file = true;
                // Snapshot of distinct opened files, so a file shared by several entries is
                // advanced only once per pass.
                var opened_index_files = input_files.Where(f => f is not null).ToList();

                // Each pass handles the current record of every chain entry, in chain order;
                // passes repeat until no entry reports remaining records, a halt, or a fatal
                // error.
                do
                {
                    // Reset each pass; it becomes true only when an open file in the chain still
                    // has records, and because it accumulates, once an earlier entry has records
                    // the later entries in that pass are processed too.
                    keep_reading_index_file = false;
                    var documents_to_keep = new List<string>();
                    var documents_to_delete = new List<string>();
                    // Marks a started pass whose records have not yet been advanced; the finally
                    // block uses it to avoid rereading the same record.
                    record_read_pending = true;
                    // Keyed by upload name ignoring case; duplicate names make ToDictionary throw,
                    // which the outer catch turns into an aborted upload.
                    var document_references_lookup = target_chain.ToDictionary(u => u.Name, _ => (IIntegrationDocumentReferences)null!, StringComparer.CurrentCultureIgnoreCase);

                    for (var record_count = 0; record_count < target_chain.Count; record_count++)
                    {
                        // Checked before each entry; breaking also clears the loop flag, so the
                        // records already handled are still merged and advanced below before the
                        // loop ends.
                        if (_eventsHandler.HaltUpload && _eventsHandler.OnHaltConfirmation())
                        {
                            _eventsHandler.NotifyUserOfWarning("Upload halted by user", string.Empty);
                            keep_reading_index_file = false;

                            break;
                        }

                        if (fatal_error_occurred)
                        {
                            break;
                        }

                        var upload = target_chain[record_count];
                        var input_file = open_input_files[record_count];

                        // Switching the current upload in the shared configuration re-validates
                        // its name references before the record is processed.
                        if (upload.Name != _appContext.AppConfig.CurrentUploadName)
                        {
                            _appContext.AppConfig.CurrentUploadName = upload.Name;
                            ConfigurationReferenceValidator.ValidateNameReferencesOnUpload(_appContext.AppConfig, _appContext.CurrentUpload(), _logger);
                        }

                        if (input_file is not null)
                        {
                            keep_reading_index_file |= input_file.HasRecords;

                            if (keep_reading_index_file)
                            {
                                var placeholder_handlers = placeholder_replacer.Handlers.ToList();
                                // The extra handler reads the lookup filled during this pass, so
                                // later chain entries can use references produced by earlier ones.
                                placeholder_handlers.Add(new PriraTor.Uploads.Placeholders.UploadChainDocumentReferencePlaceholderHandler(document_references_lookup, _logger));
                            
                                var log_appenders = log_appender_factory.Create(upload, input_file);
                                var appenders = new UploadLogAppenderCollection(failure_tracking_log_appender, log_appenders);
                                // The context carries the running error flags in and out, and
                                // gathers documents to delete or keep for this pass.
                                var record_context = new UploadRecordContext
                                {
                                    ErrorOccurred = error_occurred,
                                    FatalErrorOccurred = fatal_error_occurred,
                                    DocumentsToDelete = documents_to_delete,
                                    DocumentsToKeep = documents_to_keep,
                                    LastDocumentReferences = GetDocumentReferencesFromLastUploadOrAppContext(document_references_list)
                                };

                                if (!input_file.CurrentRecord.CanIgnore)
                                {
                                    // Failed results only add to errors; stopping the run depends
                                    // on the fatal flag the record processing sets in the context.
                                    var result = await _recordFactory.Create(upload, input_file.Path, document_folder, input_file.CurrentRecord, upload.EdrmsTab, placeholder_handlers, appenders, record_context, progress).Process();

                                    if (result.IsFailed)
                                    {
                                        errors.AddRange(result.Errors);
                                    }
                                }
                                else
                                {
                                    _logger.LogInformation("Ignoring commented out upload row");
                                    _eventsHandler.SetStatus("Ignoring commented out upload row");
                                    // Ignorable rows are still written to the success log, marked
                                    // (IGNORED).
                                    appenders.AppendSuccess($"{DateTime.Now},(IGNORED),{input_file.CurrentRecord.Description}");
                                }
                                
                                fatal_error_occurred = record_context.FatalErrorOccurred;
                                error_occurred = record_context.ErrorOccurred;
                                // Stored even when null, so a later entry's lookup for this name
                                // finds this pass's value and not an earlier one.
                                document_references_lookup[upload.Name] = record_context.DocumentReferences!;
                                
                                if (record_context.DocumentReferences is not null)
                                {
                                    document_references_list.Add(record_context.DocumentReferences);
                                }
                            }

                            // Entries with an index file never fall through to folder mode.
                            continue;
                        }

                        _logger.LogInformation($"Running chained upload '{upload.Name}' in folder mode");
                        // Folder-mode entries run a full folder upload inside the pass and share
                        // the caller's errors and references lists.
                        var folder_upload_result = await new UploadFolderProcessor(_logger, _appContext, _recordFactory, _eventsHandler, _errorReporterFactory, _memoryServices).UploadFolder(upload, upload.SourceFolder, document_folder, placeholder_replacer, log_appender_factory, document_references_list, progress, errors);

                        if (!folder_upload_result.Succeeded)
                        {
                            error_occurred = true;
                            // A folder upload that aborted makes the error fatal and stops the
                            // chain.
                            fatal_error_occurred = folder_upload_result.AbortUpload;
                        }
                    }

                    // A pass counts only without a fatal error: its delete and keep lists are
                    // merged and each opened file is advanced one record and saved.
                    if (!fatal_error_occurred)
                    {
                        paths_of_document_to_delete.AddRange(documents_to_delete);
                        paths_of_document_keep.AddRange(documents_to_keep);
                        record_read_pending = false;

                        foreach(var f in opened_index_files)
                        {
                            f.ReadNextRecord();
                            f.SaveChanges();
                        }
                    }
                    else
                    {
                        // After a fatal error the current records are not advanced and the pass's
                        // documents are not queued for deletion.
                        _eventsHandler.NotifyUserOfWarning("Upload halted due to an error", ApplicationInstance.ApplicationInfo.ApplicationName);
                        keep_reading_index_file = false;
                    }
                }
                while(keep_reading_index_file);
            }
            finally
            {
                // Runs on every exit from the inner block, including early returns and exceptions;
                // a document listed as kept is never deleted, compared ignoring case.
                var chained_documents_to_delete = paths_of_document_to_delete.Distinct().ToList();
                var chained_documents_to_keep = paths_of_document_keep.Distinct().ToList();

                // Ignore failures on cleanup of temp files
                foreach(var document_to_delete in chained_documents_to_delete)
                {
                    if (chained_documents_to_keep.Any(document_to_keep => document_to_keep.Equals(document_to_delete, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        _logger.LogInformation($"Not deleting kept document: {document_to_delete}");
                    }
                    else
                    {
                        _logger.LogInformation($"Deleting uploaded document: {document_to_delete}");
                        FileDeleter.Instance.Delete(document_to_delete);
                    }
                }

                // Files are saved only without a fatal error; if a pass began but never reached
                // the merge step, for example because an exception was thrown, its current record
                // is advanced first so it is not processed again.
                if (!fatal_error_occurred)
                {
                    foreach(var f in input_files)
                    {
                        if (f is not null)
                        {
                            if (record_read_pending)
                            {
                                f.ReadNextRecord();
                            }

                            f.SaveChanges();
                        }
                    }
                }
                
                open_input_files.Clear();
                input_files.Clear();
            }
            
            // The message mentions errors only when error_occurred is set; a halt without errors
            // still reads as completed.
            _eventsHandler.SetStatus($"Upload completed{(error_occurred ? " with errors." : ".")}");

            if (!(error_occurred || fatal_error_occurred))
            {
                _eventsHandler.ProfileMessage("Upload completed");
            }

            _logger.LogInformation("Finishing up");

            // All failure messages gathered across passes go to a single report created for the
            // target upload.
            if (failure_tracking_log_appender.FailureMessages.Any())
            {
                _errorReporterFactory.Create(target_upload).Execute(failure_tracking_log_appender.FailureMessages.ToList());
            }
            
            _memoryServices.LogDiagnostics();

            // Succeeded needs neither flag set; AbortUpload reflects only a fatal error, so
            // callers can continue after non-fatal failures.
            return new UploadResult { Succeeded = !(error_occurred || fatal_error_occurred), AbortUpload = fatal_error_occurred };
        }
        catch (Exception ex)
        {
            // Any exception, including one raised in the inner finally block, ends the upload as
            // aborted and is recorded in errors with its cause.
            _logger.LogError("{ex}", ex);
            errors.Add(new Error("Upload files exception").CausedBy(new ExceptionalError(ex)));
            _eventsHandler.SetStatus("Upload Failed");

            return new UploadResult { AbortUpload = true };
        }
    }

    /// <summary>
    /// Gives each record the most recent references in the shared list, which grows as records and
    /// folder uploads produce references, or the application context's references while the list is
    /// empty.
    /// </summary>
    private IIntegrationDocumentReferences GetDocumentReferencesFromLastUploadOrAppContext(List<IIntegrationDocumentReferences> document_references)
    {
        if (document_references.Count > 0)
        {
            return document_references.LastOrDefault()!;
        }

        return _appContext.DocumentReferences;
    }
}
