/*
 * Sends a routed document through each enabled output connector profile of a rule, in list order,
 * and stops at the first profile that fails. For each profile the public method raises start and
 * finish rule events. On failure it builds a RuleTarget and passes the document to the route's
 * exception handler, together with the error message returned by the private worker. The worker
 * prepares extended parameters: the imported index file location and, for the PrintDocument
 * connector, a freshly rendered working TIF. It then runs the connector action and, on success,
 * writes the optional audit log entry and audit database event. Any temporary TIF path is handed
 * to the file deleter in a finally block, however the worker ends.
 */
using PriraTor;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.IO;
using PriraTor.Core.Integrations;
using PriraTor.Core.Kfis;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.OcrOperations;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Core.Media.OutputProcessing;
using PriraTor.Core.Recognition;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Logging;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Data;
using PriraTor.IO;
using PriraTor.Kfis.Contexts;
using PriraTor.Configuration.Models;
using PriraTor.Core.Auditing;
using PriraTor.Integrations.Kfi.Contracts;
using PriraTor.Placeholders;
using PriraTor.Routing;
using Microsoft.Extensions.Logging;
using NodaTime;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing.Output
{
    /// <summary>
    /// Holds the app context, event sinks, cancellation token and logger, which are given once at
    /// construction; each call supplies the document-specific state.
    /// </summary>
    public class ConnectorOutput
    {
        private readonly AppContext _appContext;
        private readonly IRouteEvents _eventsHandler;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly CancellationToken _cancellationToken;
        private readonly ILogger _logger;

        public ConnectorOutput(AppContext app_context, IRouteEvents events_handler, IRouteExceptionHandler exception_handler, CancellationToken cancellation_token, ILogger logger)
        {
            _appContext = app_context;
            _eventsHandler = events_handler;
            _exceptionHandler = exception_handler;
            _cancellationToken = cancellation_token;
            _logger = logger;
        }

        /// <summary>
        /// Returns true when every enabled profile succeeded, including when the rule has no
        /// profiles or none are enabled. Disabled profiles are skipped without events. The worker
        /// catches its own exceptions and reports them as failures, so those reach the exception
        /// handler. An exception escaping this loop, for example from the events or the handler, is
        /// only logged and returns false.
        /// </summary>
        public async Task<bool> OutputDocumentToConnectors(IBatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, RouteRuleConfiguration rule, string output_file_path, string matched_words, PlaceholderReplacer placeholder_replacer, IIntegrationEvents integration_events)
        {
            try
            {
                var route = route_context.Route;

                var success = true;

                var profileIndex = 0;
                // The loop re-checks success before each profile, so the remaining profiles are
                // not attempted after a failure. For example, with enabled profiles A (fails) and
                // B, only A runs.
                while (success && profileIndex < rule.OutputConnectorProfiles.Count)
                {
                    var output_profile = rule.OutputConnectorProfiles[profileIndex];
                    // The index is incremented before the call, so the worker receives a 1-based
                    // position and the first profile logs as Index=1.
                    profileIndex++;
                    if (output_profile.Enabled)
                    {
                        _eventsHandler.OnStartRule(Path.GetFileName(output_file_path), "Output using profile '" + output_profile.Name + "':", rule.Name);

                        success = OutputDocumentToConnector(document, document_output_state, route_context, rule,
                            output_profile, profileIndex, output_file_path, matched_words, placeholder_replacer, integration_events, out var userErrorMessage);
                        if (success)
                        {
                            _eventsHandler.OnFinishRule("Output using profile '" + output_profile.Name + "' successful:");
                        }
                        else
                        {
                            _eventsHandler.OnFinishRule("Output using profile '" + output_profile.Name + "' failed:");

                            var target = new RuleTarget(rule, placeholder_replacer, _appContext);
                            await _exceptionHandler.Execute(document, document_output_state, route_context, target, output_file_path, " FAILED to output by rule " + rule.Name + " to " + output_profile.Name, matched_words,
                                placeholder_replacer, userErrorMessage);
                        }
                    }
                }

                return success;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true with a null message only when the connector reports Success. Otherwise the
        /// message is the connector's error text, a fixed text for a failed TIF render, or the
        /// exception message prefixed with the method name. Both audit steps run only after a
        /// successful connector action, so a failed output writes no audit record.
        /// </summary>
        private bool OutputDocumentToConnector(IBatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context,
            RouteRuleConfiguration rule, OutputConnectorProfileConfiguration output_profile, int profile_index, string output_file_path,
            string matched_words, PlaceholderReplacer placeholder_replacer, IIntegrationEvents integration_events, out string  user_error_message)
        {
            // Declared before the try so the finally block can always reach it, including when it
            // stays empty because no TIF was rendered.
            var working_tif_result_path = string.Empty;
            try
            {
                var route = route_context.Route;

                _logger.LogInformation($"Processing output connector profile: Name='{output_profile.Name}', Index={profile_index}");

                var original_source_document = document_output_state.OriginalSourceDocument;

                var extended_parameters = new ExtendedParameters();

                // Added only when the document came with an imported index file; a null
                // CurrentLocation is passed as an empty value rather than being omitted.
                if (document_output_state.SourceIndexFile != null)
                {
                    extended_parameters.Add("ImportedIndexFileStoredPath", document_output_state.SourceIndexFile.CurrentLocation ?? string.Empty);
                }

                // This comparison is case-sensitive, unlike the FTP check below, so the connector
                // id must match exactly.
                if (string.Equals(output_profile.ConnectorId, "PrintDocument"))
                {
                    #region PrintDocument

                    // The TIF is rendered into the application temp folder before the connector
                    // runs and is passed to it as WorkflowFilePath. The finally block deletes it
                    // only after the connector has finished.
                    working_tif_result_path = PathUtil.GenerateTempFilePath(ApplicationInstance.TempFolder, "tif");
                    var renderer = new WorkingTifRenderer(document, route, _cancellationToken, _logger);
                    var renderWorkingTifResult = renderer.RenderWorkingTif(working_tif_result_path);
                    if (!renderWorkingTifResult.Success)
                    {
                        user_error_message =  "Render working TIF failed";
                        return false;
                    }

                    extended_parameters.Add("WorkflowFilePath", working_tif_result_path);
                    extended_parameters.Add("OriginalCopyPath", original_source_document?.CurrentLocation ?? string.Empty);

                    #endregion
                }

                // Falls back to a shared null query object when there is no KFI output, so the
                // connector always receives a query.
                IKfiOutputDataQuery kfi_output = document_output_state.KfiOutput != null ? new KfiOutputDataQuery(_logger, document_output_state.KfiContext, document_output_state.KfiOutput) : NullKfiOutputDataQuery.Instance;

                var connector_action_result = ConnectorsUtil.OutputDocumentForRoute(_appContext.ConnectorServices.CreateConnectorActionExecutorFactory(integration_events), output_profile, output_file_path, placeholder_replacer, extended_parameters,
                    ConnectorUIContext.NoUI(_logger), kfi_output, _logger);

                if (connector_action_result.Result == ActionProviderResult.Success)
                {
                    if (route.EnableAuditLog)
                    {
                        var audit_log_entry = new AuditLogEntry
                        {
                            FileName = Path.GetFileName(output_file_path),
                            Description = $"output by Route: {route.Name}, Rule: {rule.Name} to {output_profile.Name}",
                            DocumentBarcode = document.Barcode1Summary,
                            MatchedWords = matched_words
                        };

                        route_context.AuditLogger.Append(audit_log_entry);
                    }

                    if (route.UpdateAuditDatabase && _appContext.License.LicensedForAudit)
                    {
                        var ftpServer = string.Empty;

                        // The server name is looked up only for the FTP connector; every other
                        // connector records an empty server.
                        if (string.Equals(output_profile.ConnectorId, "FTP", StringComparison.InvariantCultureIgnoreCase))
                        {
                            var ftp_server_key = ConfigHelper.ConnectorSettingKey("FTP", "Connection", "Server");
                            ftpServer = ConfigHelper.GetSettingValue(output_profile.ConnectorSettings, ftp_server_key, string.Empty, false, false, _logger);
                        }

                        var seconds = 0;
                        // Elapsed time runs from when the original document was added until now.
                        // Convert.ToInt32 rounds it to the nearest whole second, so 12.6 s becomes
                        // 13. Without an original document it stays 0.
                        if (original_source_document != null)
                        {
                            var elapsedTime = SystemClock.Instance.GetCurrentInstant() - original_source_document.DateAdded;
                            seconds = Convert.ToInt32(elapsedTime.TotalSeconds);
                        }

                        var logProperties = new CompletedDocumentAuditEventParams
                        {
                            JobOrRouteName = route.Name,
                            DestinationName = "Routing",
                            ModuleType = "ROUTING",
                            RuleName = rule.Name + (!string.IsNullOrEmpty(matched_words) ? " (" + matched_words + ")" : string.Empty),
                            InputFilename = original_source_document?.SourceDetails?.OriginalFileName ?? string.Empty,
                            InputDirectory = (original_source_document != null && original_source_document.SourceDetails?.SourceLocation != null ?
                                Path.GetDirectoryName(original_source_document.SourceDetails.OriginalFileName) : string.Empty),
                            OutputFtpServer = ftpServer,
                            FileCreatedDate = (original_source_document?.CreatedDate != null ? original_source_document.CreatedDate.GetValueOrDefault() : DateTime.Now),
                            FileSize = (original_source_document?.FileSize ?? 0L),
                            ElapsedTime = seconds,
                            ZoneErrors = document_output_state.KfiContext?.Fields?.Count(f => f.State.Exceptions?.Any() == true) ?? 0,

                            FileType = Path.GetExtension(output_file_path).TrimStart('.').ToUpper(),
                            OutputDirectory = Path.GetDirectoryName(document_output_state.OutputDocumentResult.OutputFile),
                            OutputFilename = Path.GetFileName(document_output_state.OutputDocumentResult.OutputFile),
                            PageCount = document_output_state.OutputDocumentResult.OutputPageCount,
                            KeyStrokes = _appContext.KeystrokesCounter
                        };

                        _appContext.AuditDatabaseWriter.WriteCompletedDocumentEvent(logProperties);
                    }

                    user_error_message = null;

                    return true;
                }

                // Any result other than Success ends here and carries the connector's own error
                // message.
                user_error_message = connector_action_result.ErrorMessage;
                return false;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                user_error_message = "OutputDocumentToConnector Ex: " + ex.Message;
                return false;
            }
            finally
            {
                // not necessary to test if file exists normally

                FileDeleter.Instance.Delete(working_tif_result_path);
            }
        }

    }
}
