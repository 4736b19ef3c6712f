/*
 * Runs one configured upload at a time, either from a list of index files or from a whole source
 * folder, and returns the document references it produced. RunCurrentUpload reads the current
 * upload configuration from the app context, resolves placeholders in its source folder and hands
 * off to RunUpload. RunUpload builds an UploadRecordFactory from the injected services, then picks
 * the index-files processor or the folder processor by validation. Both processors fill a shared
 * errors list and references list. The instance flag _uploadIsRunning keeps runs on the same
 * processor from overlapping, and LastLogFilePath is refreshed after each started run.
 */
namespace PriraTor.Core.Uploads;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PriraTor.Core.Integrations;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Uploads;
using PriraTor.Uploads.Logging;
using PriraTor.Uploads.Markup;
using PriraTor.Uploads.Reporting;
using PriraTor.Uploads.Validation;
using PriraTor.Core.Settings;
using PriraTor.Placeholders;
using FluentResults;
using AppContext = PriraTor.Core.Common.AppContext;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Common;
using PriraTor.Configuration.Models;
using Microsoft.Extensions.Logging;

public class UploadProcessor
{
    private readonly IUploadEvents _uploadEventsHandler;
    private readonly IErrorReporterFactory _errorReporterFactory;
    private readonly IMarkupWriterFactory _markupWriterFactory;
    private readonly IIntegrationEvents _integrationEventsHandler;
    private readonly IKfiOutputDataQuery _kfiOutputDataQuery;
    /// <summary>
    /// Set and cleared only by a RunUpload call that found it clear; while it is set, further calls
    /// on this instance are turned away.
    /// </summary>
    private bool _uploadIsRunning;
    private readonly AppContext _appContext;
    private readonly IMemoryServices _memoryServices;
    private readonly ILogger _logger;
    /// <summary>
    /// Passed on to each UploadRecordFactory; the two shorter constructors always set it to false.
    /// </summary>
    private readonly bool _isRouting;


    /// <summary>
    /// Stays empty until a run has started, and keeps the previous run's path when a call is turned
    /// away.
    /// </summary>
    public string LastLogFilePath { get; private set; } = string.Empty;

    /// <summary>
    /// Main constructor that the other two chain to; it only stores the services and the routing
    /// flag.
    /// </summary>
    public UploadProcessor(IUploadEvents upload_events_handler, IErrorReporterFactory error_reporter_factory, 
        IMarkupWriterFactory markup_writer_factory, IIntegrationEvents integration_events_handler,
        IKfiOutputDataQuery kfi_output_data_query, AppContext app_context, IMemoryServices memory_services, ILogger logger, bool is_routing)
    {
        _uploadEventsHandler = upload_events_handler;
        _errorReporterFactory = error_reporter_factory;
        _markupWriterFactory = markup_writer_factory;
        _integrationEventsHandler = integration_events_handler;
        _kfiOutputDataQuery = kfi_output_data_query;
        _appContext = app_context;
        _memoryServices = memory_services;
        _logger = logger;
        _isRouting = is_routing;
    }


    /// <summary>An upload outside routing (the desktop's upload form).</summary>
    public UploadProcessor(IUploadEvents upload_events_handler, IErrorReporterFactory error_reporter_factory,
        IMarkupWriterFactory markup_writer_factory, IIntegrationEvents integration_events_handler,
        IKfiOutputDataQuery kfi_output_data_query, AppContext app_context, IMemoryServices memory_services, ILogger logger)
        : this(upload_events_handler, error_reporter_factory, markup_writer_factory, integration_events_handler, kfi_output_data_query, app_context, memory_services, logger, false)
    {
    }

    /// <summary>
    /// The named form the KFI output's upload uses: an upload outside routing. (The upload's target is made ready by
    /// the upload run itself; prepare_target asks nothing more of the processor.)
    /// </summary>
    public UploadProcessor(IUploadEvents upload_events_handler, IErrorReporterFactory error_reporter_factory,
        IMarkupWriterFactory markup_writer_factory, IIntegrationEvents integration_events_handler,
        IKfiOutputDataQuery kfi_output_data_query, AppContext app_context, IMemoryServices memory_services, ILogger logger, bool? prepare_target)
        : this(upload_events_handler, error_reporter_factory, markup_writer_factory, integration_events_handler, kfi_output_data_query, app_context, memory_services, logger, false)
    {
    }

    public async Task<Result<IIntegrationDocumentReferences>> RunCurrentUpload(PlaceholderReplacer placeholder_replacer,
        IReadOnlyList<string> index_file_paths, bool file_upload_only,
        IWrappedWindowReference owner, IItemProgressFactory item_progress_factory)
    {
        // Only the source folder goes through placeholder replacement here; the index file paths
        // are passed on as given.
        var current_upload = SettingsUtil.CurrentUpload(_appContext);
        var folder_path = placeholder_replacer.Replace(current_upload.SourceFolder);
        return await RunUpload(current_upload, index_file_paths, folder_path, placeholder_replacer, 
            file_upload_only, owner, item_progress_factory);
    }


    private async Task<Result<IIntegrationDocumentReferences>> RunUpload(UploadConfiguration upload, 
        IReadOnlyList<string> index_file_paths, string source_folder_path,
        PlaceholderReplacer placeholder_replacer, bool file_upload_only, IWrappedWindowReference owner,
        IItemProgressFactory item_progress_factory)
    {
        IIntegrationDocumentReferences? document_references = null;
        var markup_dir = string.Empty;
        // Built before the running check, so a call that is turned away still creates one and
        // leaves it unused.
        var upload_record_factory =
            new UploadRecordFactory(_appContext, _uploadEventsHandler, _integrationEventsHandler,
                _markupWriterFactory,
                _kfiOutputDataQuery, owner, item_progress_factory, _isRouting, _memoryServices, _logger);

        // Records whether this call set the flag, so a call that is turned away does not clear the
        // flag of the run in progress.
        var upload_started = false;
        try
        {
            var success = false;
            List<IError> errors = [];
            
            // Only one upload runs at a time. A call made while the flag is set skips the whole
            // body and returns a failure.
            if (!_uploadIsRunning)
            {
                _uploadIsRunning = true;
                upload_started = true;
                var log_appender_factory = new LogFileAppenderFactory(upload.LogFolder, _logger);
                
                // Progress runs on a 0 to 100 scale starting at 0, and is disposed when the block
                // ends, after Complete has reported the outcome.
                using (var progress = item_progress_factory.CreateItemProgress(
                    "Preparing Upload",
                    "Preparing Upload...",
                    100,
                    0))
                {
                    List<IIntegrationDocumentReferences> document_references_list = [];
                  
                    // When file_upload_only is true, validation is skipped. Otherwise only the
                    // first index file path is validated, and an empty list checks an empty
                    // string. If that check fails, the folder route is tried instead. If both
                    // checks fail, success stays false.
                    if (file_upload_only || FileValidation.IsValid(upload, index_file_paths.FirstOrDefault() ?? string.Empty, _uploadEventsHandler))
                    {
                        var upload_index_files_processor =
                            new UploadIndexFilesProcessor(_logger, _appContext, upload_record_factory, _uploadEventsHandler, _errorReporterFactory, _memoryServices);
                        // Only the Succeeded flag of the processor's result is kept; its details
                        // reach the caller through the errors list it fills.
                        success = (await upload_index_files_processor.UploadFiles(upload, index_file_paths, markup_dir, false, placeholder_replacer,
                                log_appender_factory, document_references_list, progress, errors)).Succeeded;
                    }
                    else if (FolderValidation.IsValid(upload, source_folder_path, _uploadEventsHandler))
                    {
                        var upload_folder_processor =
                            new UploadFolderProcessor(_logger, _appContext, upload_record_factory, _uploadEventsHandler, _errorReporterFactory, _memoryServices);
                        success = (await upload_folder_processor.UploadFolder(upload, source_folder_path, markup_dir, 
                                placeholder_replacer, log_appender_factory, document_references_list, progress, errors)).Succeeded;
                    }
                    
                    // Takes the first non-null collection with at least one reference; collections
                    // that are null or empty are passed over. If there are none, the result is
                    // null.
                    document_references = document_references_list.Where(r => r is { Count: > 0 }).FirstOrDefault();

                    progress.Complete(success ? "Upload Successful" : "Upload Failed");
                }

                // Read after the progress scope closes, so it reflects the last log file the run's
                // appenders created.
                LastLogFilePath = log_appender_factory.LastLogFilePath ?? string.Empty;
            }

            // A successful result can still carry null references when no document references were
            // produced. Neither branch running counts as failure, and the errors list is returned
            // as filled by the processor, with a general error added when it is empty.
            if (!success && errors.Count == 0)
                errors.Add(new FluentResults.Error("Upload was not started"));
            return success ? Result.Ok(document_references) : Result.Fail(errors);
        }
        catch (Exception ex)
        {
            // The exception is logged and wrapped as an ExceptionalError, so callers get a failed
            // Result instead of a throw. The finally block still releases the running flag.
            _logger.LogError("{ex}", ex);
            return Result.Fail(new ExceptionalError(ex));
        }
        finally
        {
            // Clears the flag on every exit path of a started run, including exceptions, so a
            // failed run does not block later uploads.
            if (upload_started)
                _uploadIsRunning = false;
        }
    }
}
