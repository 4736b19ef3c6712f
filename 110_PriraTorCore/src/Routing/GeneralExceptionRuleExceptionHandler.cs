/*
 * An exception handler that sends a failed document to the rule named as the route's general
 * exceptions rule. It returns true only when that output succeeds. It returns false when no such
 * rule is set, when the rule cannot be found, when the failing target has the same name as the
 * rule, or when the output fails.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Documents;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Placeholders;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing
{
    public class GeneralExceptionRuleExceptionHandler : IRouteExceptionHandler
    {
        private readonly DocumentOutputManagerFactory _document_output_manager_factory;
        private readonly ILogger _logger;


        public GeneralExceptionRuleExceptionHandler(
            DocumentOutputManagerFactory document_output_manager_factory,
            ILogger logger)
        {
            _document_output_manager_factory = document_output_manager_factory;
            _logger = logger;
        }


        public async Task<bool> Execute(
            IBatchDocument document,
            DocumentOutputContext document_output_state,
            RouteContext route_context,
            IRouteTarget target_that_failed,
            string file_path,
            string error_message,
            string matched_keywords,
            PlaceholderReplacer placeholder_replacer,
            string additional_details = "")
        {
            var route = route_context.Route;
            
            if (!string.IsNullOrEmpty(route.GeneralExceptionsRule))
            {
                // The flag is set as soon as a general rule is configured, so it stays true even
                // when this handler then returns false.
                document_output_state.ExceptionHandled = true;

                // A result of -1 means no routing rule has that name.
                var general_rule_index = RuleQueries.IndexOfRuleName(route, route.GeneralExceptionsRule);
                if (general_rule_index > -1)
                {
                    // The general rule is not tried again when it is itself the target that
                    // failed; a null failed target never matches.
                    if (route.RoutingRules[general_rule_index].Name != target_that_failed?.Name)
                    {
                        _logger.LogInformation($"Outputting document '{file_path}' to general exception rule '{route.GeneralExceptionsRule}'");

                        // Only the file action is set; every other option keeps its default.
                        var output_options = new OutputDocumentOptions()
                        {
                            FileAction = UnsupportedFileActions.CopyToRejects,
                        };

                        // The error-message placeholder handler is registered on a clone of the
                        // caller's replacer, not on the replacer itself.
                        var exception_placeholder_replacer = placeholder_replacer.Clone();
                        exception_placeholder_replacer.RegisterHandler(new Routing.Placeholders.RuleExceptionPlaceholderHandler(error_message));

                        // This handler is passed as the exception handler for the general rule's
                        // own output.
                        var manager = _document_output_manager_factory.Create(document, general_rule_index);
                        var output_target_result = await manager.OutputDocumentToTargets(
                            document_output_state,
                            output_options,
                            string.Empty,
                            exception_placeholder_replacer,
                            this);

                        if (output_target_result.Success)
                        {
                            document_output_state.ExceptionHandled = true;
                            return true;
                        }
                    }
                    else
                    {
                        _logger.LogWarning("Skipping routing to general exception rule '" + route.GeneralExceptionsRule + "' due to failure when " +
                            "attempting to route to this rule, falling back to error folder");
                    }
                }
                else
                {
                    _logger.LogWarning("Failed to find general exception rule '" + route.GeneralExceptionsRule + "', falling back to error folder");
                }
            }

            return false;
        }
    }
}
