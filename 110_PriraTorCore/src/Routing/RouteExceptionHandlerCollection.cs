/*
 * Runs several exception handlers as one, asking each in turn to handle a failed output and
 * stopping at the first that returns true. Handlers after that one are not run. With no handlers,
 * or when none succeeds, the result is false. A handler that returns false can still change the
 * shared output state before the next one runs.
 */
using PriraTor.Core.Documents;
using PriraTor.Core.Routing.Contexts;
using PriraTor.Core.Routing.Output;
using PriraTor.Placeholders;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PriraTor.Core.Routing
{
    public class RouteExceptionHandlerCollection : IRouteExceptionHandler
    {
        private readonly IReadOnlyList<IRouteExceptionHandler> _exceptionHandlers;


        public RouteExceptionHandlerCollection(params IRouteExceptionHandler[] exception_handlers)
        {
            _exceptionHandlers = exception_handlers;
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
            foreach (var handler in _exceptionHandlers)
            {
                // The same arguments, including the shared output state and replacer, are passed
                // unchanged to every handler.
                if (await handler.Execute(document, document_output_state, route_context, target_that_failed, file_path, error_message, matched_keywords, placeholder_replacer, additional_details))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
