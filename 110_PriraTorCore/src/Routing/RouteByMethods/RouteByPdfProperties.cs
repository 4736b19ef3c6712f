/*
 * Routes a PDF to one of the route's rules according to what an inspection of the file reports,
 * without reading its text. RouteDocument first rejects sources whose extension is not .pdf, then
 * inspects the current file and maps the outcome to one of four configured rule names: password
 * protected, error, needs OCR, or already has text. A missing name falls back to the default rule,
 * and the chosen name must exist in the route's rules. Its index selects the document output
 * manager that writes the document to its targets.
 */
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Configuration;
using PriraTor.Core.Documents;
using PriraTor.Core.Pdf;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Core.Settings.Models.Extensions;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing.RouteByMethods
{
    public class RouteByPdfProperties : IRouteByMethod
    {
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly CancellationToken _cancellationToken;
        private readonly IMemoryServices _memoryServices;
        private readonly ILogger _logger;

        public RouteByPdfProperties(DocumentOutputManagerFactory document_output_manager_factory,
            IRouteExceptionHandler exception_handler,
            CancellationToken cancellation_token,
            IMemoryServices memory_services,
            ILogger logger)
        {
            _documentOutputManagerFactory = document_output_manager_factory;
            _exceptionHandler = exception_handler;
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
            // The start message is logged before the try block, so it appears even if something
            // below throws; the finally block pairs it with the finish message.
            _logger.LogInformation($"Started Routing using PDF properties");

            try
            {
                var route = route_context.Route;

                var output_source_document = document_output_state.OriginalSourceDocument;

                // Only the source location's extension is checked, case-insensitively: 'scan.PDF'
                // passes, while 'scan.tif' fails with a message naming '.tif' and nothing is
                // output.
                var file_extension = Path.GetExtension(output_source_document.SourceDetails.SourceLocation);
                if (!string.Equals(file_extension, ".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    var error_message = $"Route document file extension '" + file_extension + "' is not supported.";

                    _logger.LogWarning(error_message);

                    return new RouteDocumentResult { Success = false, FailureReason = error_message };
                }

                _logger.LogInformation($"Inspecting PDF '{output_source_document.CurrentLocation}'");

                // Inspection reads the current location, which may differ from the source location
                // whose extension was checked above.
                InspectPdfDocumentResult inspect_pdf_document_result = PdfInspector.InspectDocument(output_source_document.CurrentLocation, _memoryServices, _logger);

                string target_rule;

                switch (inspect_pdf_document_result.Result)
                {
                    case PriraTor.Core.Pdf.InspectPdfResult.PasswordProtected:
                        _logger.LogInformation($"PDF is password protected, selecting rule '{route.PdfRouteActions.RuleWhenPasswordProtected}'");

                        target_rule = route.PdfRouteActions.RuleWhenPasswordProtected;
                        break;

                    case PriraTor.Core.Pdf.InspectPdfResult.Error:
                        _logger.LogInformation($"PDF has an error, selecting rule '{route.PdfRouteActions.RuleWhenHasError}'");

                        target_rule = route.PdfRouteActions.RuleWhenHasError;
                        break;

                    // Success and any result not listed above share this branch: if at least one
                    // page needs OCR the route's OCR rule is chosen, otherwise the rule for PDFs
                    // that already hold text.
                    case PriraTor.Core.Pdf.InspectPdfResult.Success:
                        default:
                        var pages_requiring_ocr = inspect_pdf_document_result.PagesRequiringOcr();

                        if (pages_requiring_ocr.Any())
                        {
                            _logger.LogInformation($"PDF has {pages_requiring_ocr.Count} pages requiring OCR, selecting rule '{route.PdfRouteActions.RuleWhenRequiresOcr}'");

                            target_rule = route.PdfRouteActions.RuleWhenRequiresOcr;
                        }
                        else
                        {
                            _logger.LogInformation($"PDF already has text content, selecting rule '{route.PdfRouteActions.RuleWhenAlreadyHasText}'");

                            target_rule = route.PdfRouteActions.RuleWhenAlreadyHasText;
                        }
                        break;
                }

                // A null or empty rule name for the chosen case falls back to the application's
                // default rule.
                if (string.IsNullOrEmpty(target_rule))
                {
                    _logger.LogInformation($"No target rule is defined for document action, falling back to UNMATCHED rule");

                    target_rule = ApplicationConstants.DEFAULT_RULE;
                }

                // The name is checked before lookup, so a rule absent from the route gives a
                // failure result that names it.
                if (!route.RoutingRules.ContainsName(target_rule))
                {
                    var error_message = $"Could not find target rule '{target_rule}'.";

                    _logger.LogWarning(error_message);

                    return new RouteDocumentResult { Success = false, FailureReason = error_message };
                }

                var matched_rule = route.RoutingRules.ItemByName(target_rule);
                // The output manager works with a rule position, so the named rule is turned into
                // its index within RoutingRules.
                var matched_rule_index = route.RoutingRules.IndexOf(matched_rule);

                var output_options = new OutputDocumentOptions { FileAction = route.ImportUnsupportedFileAction };
                // No index file path applies here, so an empty string is passed.
                var result = await _documentOutputManagerFactory.Create(document, matched_rule_index)
                    .OutputDocumentToTargets(document_output_state, output_options, string.Empty, placeholder_replacer, _exceptionHandler);

                return new RouteDocumentResult{ Success = result.Success, FailureReason = result.ErrorMessage };
            }
            catch (OperationCanceledException)
            {
                // Cancellation propagates to the caller; other exceptions become a failure result
                // carrying the exception message.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return new RouteDocumentResult { Success = false, FailureReason = $"Routing using PDF properties error - {ex.Message}" };
            }
            finally
            {
                _logger.LogInformation($"Finished Routing using PDF properties");
            }
        }
    }
}
