/*
 * Routes a document without reading its content: it always takes the route's unmatched rule index
 * and writes the document to that rule's targets, using default output options and an empty
 * attribute value. Any exception other than cancellation is logged and returned as a failed
 * result.
 */
using PriraTor.Core.Documents;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Routing.RouteByMethods;

public class RouteByFolderName : IRouteByMethod
{
    private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
    private readonly IRouteExceptionHandler _exceptionHandler;
    private readonly CancellationToken _cancellationToken;
    private readonly ILogger _logger;

    public RouteByFolderName(DocumentOutputManagerFactory document_output_manager_factory, IRouteExceptionHandler exception_handler, CancellationToken cancellation_token, ILogger logger)
    {
        _documentOutputManagerFactory = document_output_manager_factory;
        _exceptionHandler = exception_handler;
        _cancellationToken = cancellation_token;
        _logger = logger;
    }

    public async Task<RouteDocumentResult> RouteDocument(BatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, PlaceholderReplacer placeholder_replacer)
    {
        try
        {
            _logger.LogInformation("Routing document using Folder Name");

            // No matching is done here; the rule index is whatever RuleQueries reports as the
            // unmatched rule for this route.
            var matched_rule_index = RuleQueries.GetUnmatchedRuleIndex(route_context.Route);

            var output_options = new OutputDocumentOptions();

            // An empty attribute value is passed because no rule match produced one.
            var output_document_result = await _documentOutputManagerFactory.Create(document, matched_rule_index).OutputDocumentToTargets(
                document_output_state, output_options, string.Empty, placeholder_replacer, _exceptionHandler);

            return new RouteDocumentResult
            {
                Success = output_document_result.Success,
                FailureReason = output_document_result.ErrorMessage
            };
        }
        catch (OperationCanceledException) { throw; }
        catch (Exception ex)
        {
            // Cancellation is rethrown above; any other error is logged and reported as a failure
            // carrying the exception message.
            _logger.LogError("{ex}", ex);

            return new RouteDocumentResult
            {
                Success = false,
                FailureReason = $"Routing document to Folder failed - {ex.Message}"
            };
        }
    }
}
