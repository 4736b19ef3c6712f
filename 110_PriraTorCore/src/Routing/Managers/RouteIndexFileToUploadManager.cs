/*
 * Routes an index file by running a folder upload with the upload configuration the route names,
 * then outputs the index file and any error file to a rule's targets. The upload reads the folder
 * of the index file's current location and logs to the route's audit file. An error file selects
 * the upload-exceptions rule unless that is '(none)'; otherwise the unmatched rule is used. Upload
 * errors and a failed output both fail the route, with their messages joined into the reason.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.Abstractions.Progress;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Settings;
using PriraTor.Core.Settings.Models.Extensions;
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

namespace PriraTor.Core.Routing.Managers
{
    public class RouteIndexFileToUploadManager
    {
        private readonly AppContext _appContext;
        private readonly IItemProgressFactory _itemProgressFactory;
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly IIntegrationEvents _integrationEvents;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public RouteIndexFileToUploadManager(AppContext app_context, IItemProgressFactory item_progress_factory, DocumentOutputManagerFactory document_output_manager_factory,
            IRouteExceptionHandler exception_handler, IIntegrationEvents integration_events, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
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

        public async Task<RouteDocumentResult> Execute(Core.Documents.BatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                var route = route_context.Route;

                _logger.LogInformation("Routing Index File to Upload");

                // Collects errors through the folder upload call and, later, a failed output's
                // message; together they make up the failure reason.
                var errors = new List<IError>();
                // The audit path below has placeholders replaced first and environment variables
                // expanded after, so a placeholder value containing %TEMP% is still expanded.
                var appended_logs_for_bundle = new List<IIntegrationDocumentReferences>();
                //Append upload log to audit file:
                var all_log_file_path = System.Environment.ExpandEnvironmentVariables(placeholder_replacer.Replace(
                    route.GetAuditPathOrDefault(_appContext),
                    null, null));

                // Taken from the original source location, while the folder to upload comes from
                // the current location; the upload receives the two separately.
                var index_file_dir_path = Path.GetDirectoryName(document_output_state.OriginalSourceDocument.SourceDetails.SourceLocation);
               
                // The error file path is derived from the current location by appending '_error'
                // to the file name. Whether it exists later drives both the rule choice and the
                // attachment.
                var error_file = document_output_state.OriginalSourceDocument.CurrentLocation.AppendTextToFilename("_error");
                var index_file_location = document_output_state.OriginalSourceDocument.CurrentLocation;

                // Get upload to use:

                var upload_config = _appContext.AppConfig.Uploads[route.Upload.Name];
                // A route naming an absent upload fails here, before any upload or output work.
                if (upload_config == null)
                {
                    var message = $@"Route '{route.Name}' has a missing Upload '{route.Upload.Name}' specified - Route to Upload failed";
                    _logger.LogWarning(message);
                    return new RouteDocumentResult
                    {
                        Success = false,
                        FailureReason = message
                    };
                }

                // Check all referenced assets are present
                ConfigurationReferenceValidator.ValidateNameReferencesOnUpload(_appContext.AppConfig, upload_config, _logger);

                // The progress item is disposed when this block ends, after the output step.
                using (var progress = _itemProgressFactory.CreateItemProgress("Uploading Folder via Route"))
                {
                    var error_reporter_factory = new NullErrorReporterFactory();
                    var markup_writer_factory = new MarkupWriterFactory(_memoryServices, _logger);
                    // The upload works on a clone, and the original replacer is the one passed to
                    // the output step.
                    var upload_rule_placeholder_replacer = placeholder_replacer.Clone();

                    var appender_factory = new LogFileAppenderFactory(all_log_file_path, _logger);
                    var upload_record_factory = new UploadRecordFactory(_appContext, new NullUploadEventsHandler(_logger), _integrationEvents, markup_writer_factory, NullKfiOutputDataQuery.Instance, null, _itemProgressFactory, true, _memoryServices, _logger);
                    var folder_processor = new UploadFolderProcessor(_logger, _appContext, upload_record_factory, new NullUploadEventsHandler(_logger), error_reporter_factory, _memoryServices);

                    // The errors list is passed in, so messages the upload adds to it end up in
                    // the failure reason.
                    var result = await folder_processor
                        .UploadFolder(upload_config,
                            Path.GetDirectoryName(index_file_location),
                            index_file_dir_path,
                            upload_rule_placeholder_replacer,
                            appender_factory,
                            appended_logs_for_bundle,
                            progress,
                            errors);

                    var route_success = result.Succeeded;

                    int rule_match_index;
                    // If there are errors then also push/add error file, if it exists and 'none' route isn't specified
                    if (File.Exists(error_file) && !string.Equals(route.UploadExceptionsRule, "(none)", System.StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The '(none)' check ignores case under the current culture, so '(NONE)'
                        // also stops the exception rule being used, and the unmatched rule
                        // applies.
                        rule_match_index = RuleQueries.GetUploadExceptionRuleIndex(route, _logger);
                    }
                    else
                    {
                        rule_match_index = RuleQueries.GetUnmatchedRuleIndex(route);
                    }
                    // Output here always uses Warning for unsupported files, not the route's
                    // import setting.
                    var options = new OutputDocumentOptions
                    {
                        FileAction = UnsupportedFileActions.Warning
                    };
                    var document_output_manager = _documentOutputManagerFactory.Create(document, rule_match_index);
                    // Stays null when neither the index file nor the error file exists, so no
                    // output happens and only the upload outcome decides success.
                    PriraTor.Documents.OutputDocumentResult? output_result = null;
                    if (File.Exists(index_file_location))
                    {
                        if (File.Exists(error_file))
                        {
                            // The ancillary list is created on first use, so the error file
                            // travels with the index file through the same output call.
                            if (document_output_state.AncillaryFiles == null)
                            {
                                document_output_state.AncillaryFiles = new List<string>();
                            }
                            document_output_state.AncillaryFiles.Add(error_file);
                        }
                        // A failed output fails the route as a failed folder upload does.
                        output_result = await document_output_manager.OutputDocumentToTargets(document_output_state, options, null, placeholder_replacer, _exceptionHandler);
                    }
                    else if (File.Exists(error_file))
                    {
                        // With the index file gone but an error file present, output still runs
                        // for the same rule, without adding the error file as ancillary.
                        output_result = await document_output_manager.OutputDocumentToTargets(document_output_state, options, null, placeholder_replacer, _exceptionHandler);
                    }
                    // Matches only a non-null result whose Success is false, so a skipped output
                    // leaves the upload outcome unchanged.
                    if (output_result is { Success: false })
                    {
                        route_success = false;
                        errors.Add(new Error(output_result.ErrorMessage));
                    }
                    // The progress message reflects the upload result alone, even when a failed
                    // output made the route fail.
                    progress.Complete("Upload Folder - " + (result.Succeeded ? "success" : "failure"));
                    // On failure the reason joins all collected messages with ', ', so errors 'A'
                    // and 'B' give 'A, B'.
                    return new RouteDocumentResult
                    {
                        Success = route_success,
                        FailureReason = route_success ? null : String.Join(", ", errors.Select(error => error.Message))
                    };
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown, so it is not turned into a failed result.
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged in full and reported as a failure carrying its
                // message.
                _logger.LogError(ex, ex.ToString());
                var message = $@"Routing Index File to Upload error - {ex.Message}";
                return new RouteDocumentResult
                {
                    Success = false,
                    FailureReason = message
                };
            }
            finally
            {
                // Logged on every exit, including the rethrown cancellation and early returns.
                _logger.LogInformation("Finished Routing Index File to Upload");
            }
        }
    }
}
