/*
 * Routes a PDF batch document by inspecting the source file rather than its text. A non-PDF
 * extension fails straight away; otherwise the inspection outcome selects one of four rule names
 * from the route's PDF actions: password protected, error, requires OCR or already has text. An
 * empty choice falls back to the default rule, and a name missing from the route's rules fails. A
 * found rule's index picks the output targets. Exceptions other than cancellation become a failed
 * result.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents;
using PriraTor.Core.Pdf;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Placeholders;
using PriraTor.Primitives;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing.Managers
{
    public class RouteByPdfPropertiesManager
    {
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public RouteByPdfPropertiesManager(DocumentOutputManagerFactory document_output_manager_factory, IRouteExceptionHandler exception_handler, CancellationToken cancellation_token, IMemoryServices memory_services, ILogger logger)
        {
            _documentOutputManagerFactory = document_output_manager_factory;
            _exceptionHandler = exception_handler;
            _cancellationToken = cancellation_token;
            _memoryServices = memory_services;
            _logger = logger;
        }

        public async Task<RouteDocumentResult> Execute(Core.Documents.BatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, PlaceholderReplacer placeholder_replacer)
        {
            _logger.LogInformation("Started Routing using PDF properties");

            try
            {
                var route = route_context.Route;
                // The source document from the output context supplies both the location whose
                // extension is checked and the current location that is inspected.
                var source_document = document_output_state.OriginalSourceDocument;

                var extension = Path.GetExtension(source_document.SourceDetails.SourceLocation);
                // The extension is compared case-insensitively, so 'scan.PDF' passes. 'scan.tif',
                // or a name with no extension, fails with that extension in the reason.
                if (!string.Equals(extension, ".pdf", System.StringComparison.OrdinalIgnoreCase))
                {
                    var message = $@"Route document file extension '{extension}' is not supported.";
                    _logger.LogWarning(message);
                    return new RouteDocumentResult
                    {
                        Success = false,
                        FailureReason = message
                    };
                }

                _logger.LogInformation($"Inspecting PDF '{source_document.CurrentLocation}'");
                // Inspection reads the current location, which may differ from the source location
                // whose extension was checked.
                var inspect_result = PdfInspector.InspectDocument(source_document.CurrentLocation, _memoryServices, _logger);

                string rule_name;
                // Password protection and errors take priority; only other results go on to the
                // OCR check.
                switch (inspect_result.Result)
                {
                    case InspectPdfResult.PasswordProtected:
                        _logger.LogInformation($"PDF is password protected, selecting rule '{route.PdfRouteActions.RuleWhenPasswordProtected}'");
                        rule_name = route.PdfRouteActions.RuleWhenPasswordProtected;
                        break;

                    case InspectPdfResult.Error:
                        _logger.LogInformation($"PDF has an error, selecting rule '{route.PdfRouteActions.RuleWhenHasError}'");
                        rule_name = route.PdfRouteActions.RuleWhenHasError;
                        break;
                    
                    default:
                        // A single page needing OCR is enough: 1 of 10 pages selects the
                        // requires-OCR rule, while 0 of 10 selects the already-has-text rule.
                        var pages_requiring_ocr = inspect_result.PagesRequiringOcr();
                        if (pages_requiring_ocr.Any())
                        {
                            _logger.LogInformation($"PDF has {pages_requiring_ocr.Count} pages requiring OCR, selecting rule '{route.PdfRouteActions.RuleWhenRequiresOcr}'");
                            rule_name = route.PdfRouteActions.RuleWhenRequiresOcr;
                        }
                        else
                        {
                            _logger.LogInformation($"PDF already has text content, selecting rule '{route.PdfRouteActions.RuleWhenAlreadyHasText}'");
                            rule_name = route.PdfRouteActions.RuleWhenAlreadyHasText;
                        }
                        break;
                }

                // An unset or empty rule name for the chosen outcome falls back to the default
                // rule constant.
                if (string.IsNullOrEmpty(rule_name))
                {
                    _logger.LogInformation("No target rule is defined for document action, falling back to UNMATCHED rule");
                    rule_name = ApplicationConstants.DEFAULT_RULE;
                }

                // The chosen name must exist among the route's rules, including the fallback;
                // otherwise the route fails with that name in the reason and nothing is output.
                if (!route.RoutingRules.ContainsName(rule_name))
                {
                    var reason = $@"Could not find target rule '{rule_name}'.";
                    _logger.LogWarning(reason);
                    return new RouteDocumentResult
                    {
                        Success = false,
                        FailureReason = reason
                    };
                }

                var rule = route.RoutingRules.ItemByName(rule_name);
                // Output works by rule index, so the name is resolved to its item and then to its
                // position.
                var target_rule_index = route.RoutingRules.IndexOf(rule);
                var options = new OutputDocumentOptions
                {
                    FileAction = route.ImportUnsupportedFileAction
                };
                // No rule match value or match text is passed, since no text was matched.
                var output_document_result = await _documentOutputManagerFactory
                    .Create(document, target_rule_index)
                    .OutputDocumentToTargets(document_output_state, options, null, placeholder_replacer, _exceptionHandler);

                return new RouteDocumentResult
                {
                    Success = output_document_result.Success,
                    FailureReason = output_document_result.ErrorMessage
                };
            }
            catch (OperationCanceledException)
            {
                // Cancellation reaches the caller instead of being reported as a failure.
                throw;
            }
            catch (System.Exception ex)
            {
                // Any other exception is logged in full and reported with its message.
                _logger.LogError(ex, ex.ToString());
                var reason = $@"Routing using PDF properties error - {ex.Message}";
                return new RouteDocumentResult
                {
                    Success = false,
                    FailureReason = reason
                };
            }
            finally
            {
                // Logged on every exit, including the early failure returns.
                _logger.LogInformation("Finished Routing using PDF properties");
            }
        }
    }
}
