/*
 * Routes an index file by running a configured upload over the folders that hold it, then outputs
 * the document to a rule chosen by whether an error file exists. RouteDocument resolves the audit
 * folder and the upload named by the route, builds an UploadFolderProcessor and awaits
 * UploadFolder. Afterwards an error file, if present, selects the route's upload exceptions rule;
 * otherwise the unmatched rule is used. Upload and output errors are gathered in one list, and the
 * route succeeds only when the upload succeeded and any output that ran succeeded.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Configuration;
using PriraTor.Core.Documents;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Settings;
using PriraTor.Core.Uploads;
using PriraTor.Core.Uploads.Markup;
using PriraTor.IO;
using PriraTor.Placeholders;
using PriraTor.Uploads;
using PriraTor.Uploads.Logging;
using PriraTor.Uploads.Reporting;
using FluentResults;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.RouteByMethods
{
    public class RouteIndexFileToUpload : IRouteByMethod
    {
        private readonly AppContext _appContext;
        private readonly IItemProgressFactory _itemProgressFactory;
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly IIntegrationEvents _integrationEvents;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public RouteIndexFileToUpload(
            AppContext app_context,
            IItemProgressFactory item_progress_factory,
            DocumentOutputManagerFactory document_output_manager_factory,
            IRouteExceptionHandler exception_handler,
            IIntegrationEvents integration_events,
            CancellationToken cancellation_token,
            IMemoryServices memory_services,
            ILogger logger)
        {
            _appContext = app_context;
            _itemProgressFactory = item_progress_factory;
            _documentOutputManagerFactory = document_output_manager_factory;
            _exceptionHandler = exception_handler;
            _integrationEvents = integration_events;
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _logger = logger;
        }

        public async Task<RouteDocumentResult> RouteDocument(
            BatchDocument document, 
            DocumentOutputContext document_output_state, 
            RouteContext route_context,
            PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                var route = route_context.Route;
                _logger.LogInformation("Routing Index File to Upload");

                // This list is handed to UploadFolder and later also receives any output error, so
                // it feeds the failure reason built at the end.
                var route_upload_errors = new List<IError>();
                var route_uploaded_documents = new List<PriraTor.Core.Abstractions.Integrations.IIntegrationDocumentReferences>();

                // Use the upload audit path specified in the route (or the app audit path if empty)
                var audit_path = System.Environment.ExpandEnvironmentVariables(placeholder_replacer.Replace(new RouteDefaultValues(_appContext).ExpandAuditFolderOrDefault(route.AuditPath)));

                var source_file = document_output_state.OriginalSourceDocument;

                // The upload is given two folders: the directory of the original source location
                // here, and the directory of the file's current location below.
                var folder_path = Path.GetDirectoryName(source_file.SourceDetails.SourceLocation);

                // The error file name comes from the current location with '_error' added by
                // AppendTextToFilename; only its existence is tested later.
                var error_file = source_file.CurrentLocation.AppendTextToFilename("_error");

                var index_file_location = source_file.CurrentLocation;

                // The upload is looked up by the name the route gives; a null result means no such
                // upload is configured, and the route fails before anything is uploaded or output.
                var maybe_configured_upload = _appContext.AppConfig.Uploads[route.Upload.Name];

                if (maybe_configured_upload == null)
                {
                    var message = $"Route '{route.Name}' has a missing Upload '{route.Upload.Name}' specified - Route to Upload failed";

                    _logger.LogWarning(message);

                    return new RouteDocumentResult { Success = false, FailureReason = message };
                }

                // References inside the upload configuration are validated against the application
                // configuration before use; anything this throws lands in the general catch below.
                ConfigurationReferenceValidator.ValidateNameReferencesOnUpload(_appContext.AppConfig, maybe_configured_upload, _logger);

                // The progress item is disposed when this block ends, after Complete has reported
                // success or failure.
                using (var progress = _itemProgressFactory.CreateItemProgress("Uploading Folder via Route"))
                {
                    var error_reporter_factory = new NullErrorReporterFactory();
                    var markup_writer_factory = new MarkupWriterFactory(_memoryServices, _logger);
                    // The upload works on a clone of the placeholder replacer, while the output
                    // calls further down use the original.
                    var cloned_placeholder_replacer = placeholder_replacer.Clone();

                    var log_appender_factory = new LogFileAppenderFactory(audit_path, _logger);

                    var upload_record_factory = new UploadRecordFactory(
                        _appContext,
                        new NullUploadEventsHandler(_logger),
                        _integrationEvents,
                        markup_writer_factory,
                        NullKfiOutputDataQuery.Instance,
                        new NullWindowReference(),
                        _itemProgressFactory,
                        true,
                        _memoryServices,
                        _logger);

                    var upload_processor = new UploadFolderProcessor(_logger, _appContext, upload_record_factory, new NullUploadEventsHandler(_logger), error_reporter_factory, _memoryServices);

                    // UploadFolder runs to completion before any output, since the rule choice
                    // below depends on whether the error file exists afterwards.
                    var upload_result = await upload_processor.UploadFolder(
                        maybe_configured_upload,
                        Path.GetDirectoryName(index_file_location),
                        folder_path,
                        cloned_placeholder_replacer,
                        log_appender_factory,
                        route_uploaded_documents,
                        progress,
                        route_upload_errors);

                    // The upload's result seeds the route outcome; a failed output below can still
                    // turn it to false, but nothing turns it back to true.
                    var route_success = upload_result.Succeeded;

                    var matched_rule_index = 0;
                    // An error file selects the exceptions rule unless the route sets
                    // UploadExceptionsRule to '(none)' in any letter case; with an error file and
                    // '(NONE)', for example, the unmatched rule is used, as it is whenever no
                    // error file exists.
                    if (File.Exists(error_file) && !string.Equals(route.UploadExceptionsRule, "(none)", StringComparison.CurrentCultureIgnoreCase))
                    {
                        matched_rule_index = RuleQueries.GetUploadExceptionRuleIndex(route, _logger);
                    }
                    else
                    {
                        matched_rule_index = RuleQueries.GetUnmatchedRuleIndex(route);
                    }

                    // Files of unsupported type are skipped during this output rather than
                    // following the route's import setting, as the other routing methods do.
                    var output_options = new OutputDocumentOptions { FileAction = UnsupportedFileActions.SkipFile };

                    var document_manager = _documentOutputManagerFactory.Create(document, matched_rule_index);

                    PriraTor.Documents.OutputDocumentResult? output_result = null;
                    // Output happens only when the index file or the error file still exists; if
                    // neither does, output_result stays null and the outcome rests on the upload
                    // alone.
                    if (File.Exists(index_file_location))
                    {
                        if (File.Exists(error_file))
                        {
                            // Update the list of ancillary files to include the error file.
                            if (document_output_state.AncillaryFiles == null) document_output_state.AncillaryFiles = new List<string>();

                            // This happens only when the index file also exists; with the error
                            // file alone, the output below runs without adding it.
                            document_output_state.AncillaryFiles.Add(error_file);
                        }

                        // A failed output fails the route as a failed upload does.
                        output_result = await document_manager.OutputDocumentToTargets(document_output_state, output_options, string.Empty, placeholder_replacer, _exceptionHandler);
                    }
                    else if (File.Exists(error_file))
                    {
                        // Here the error file exists without the index file; the same rule index
                        // and options are used.
                        output_result = await document_manager.OutputDocumentToTargets(document_output_state, output_options, string.Empty, placeholder_replacer, _exceptionHandler);
                    }

                    // The property pattern matches only a non-null result whose Success is false,
                    // so skipped output never fails the route.
                    if (output_result is { Success: false })
                    {
                        route_success = false;
                        route_upload_errors.Add(new Error(output_result.ErrorMessage));
                    }

                    progress.Complete("Upload Folder - " + (route_success ? "success" : "failure" ));

                    // On failure, the reason joins all collected upload and output error messages
                    // with commas, and is empty if no errors were collected.
                    return new RouteDocumentResult
                    {
                        Success = route_success,
                        FailureReason = !route_success ? string.Join(", ", route_upload_errors.Select(error => error.Message)) : null
                    };
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation propagates to the caller; other exceptions become a failure result
                // whose reason carries the exception message.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                var message = $"Routing Index File to Upload error - {ex.Message}";
                return new RouteDocumentResult { Success = false, FailureReason = message };
            }
            finally
            {
                // Logged on every exit, including rethrown cancellation.
                _logger.LogInformation("Finished Routing Index File to Upload");
            }
        }
    }
}
