/*
 * Routes a batch document without looking at its content. It always picks the route's unmatched
 * rule, builds the output manager for that rule and passes it default output options and empty
 * rule variables. Cancellation is rethrown to the caller, and any other exception becomes a failed
 * result with the exception message.
 */
using PriraTor.Configuration.Abstractions;
using PriraTor.Core.Documents;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing.Managers
{
    public class RouteByFolderNameManager
    {
        private readonly DocumentOutputManagerFactory _documentOutputManagerFactory;
        private readonly IRouteExceptionHandler _exceptionHandler;
        private readonly CancellationToken _cancellationToken;
        private readonly ILogger _logger;

        public RouteByFolderNameManager(DocumentOutputManagerFactory document_output_manager_factory, IRouteExceptionHandler exception_handler,
           CancellationToken cancellation_token, ILogger logger)
        {
            _documentOutputManagerFactory = document_output_manager_factory;
            _exceptionHandler = exception_handler;
            _cancellationToken = cancellation_token;
            _logger = logger;
        }

        /// <summary>
        /// Unlike barcode routing, no rule-match text, file action or target file name is set, so
        /// output uses the defaults of OutputDocumentOptions.
        /// </summary>
        public async Task<RouteDocumentResult> Execute(BatchDocument document, DocumentOutputContext document_output_state, RouteContext route_context, PlaceholderReplacer placeholder_replacer)
        {
            try
            {
                _logger.LogInformation("Routing document using Folder Name");

                // Get the <Unmatched> rule index to use the final rule with unmatched text

                var rule_index = RuleQueries.GetUnmatchedRuleIndex(route_context.Route);

                // Using the DocumentOutputManagerFactory, determine the type of output manager required and create it
                var document_output_options = new OutputDocumentOptions();
                // string.Empty takes the place of rule variables, because no text was matched to
                // produce any.
                var result = await _documentOutputManagerFactory.Create(document, rule_index).OutputDocumentToTargets(document_output_state, document_output_options, string.Empty,
                    placeholder_replacer, _exceptionHandler);

                return new RouteDocumentResult() { Success = result.Success, FailureReason = result.ErrorMessage };
            }
            catch (OperationCanceledException)
            {
                // Rethrown so the caller sees cancellation instead of a failed routing result.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, ex.ToString());
                // Folder routing failures are reported with their own prefix, which separates them
                // from barcode routing errors in FailureReason.
                return new RouteDocumentResult() { Success = false, FailureReason = "Routing document to Folder failed - " + ex.Message };
            }
        }
    }
}
