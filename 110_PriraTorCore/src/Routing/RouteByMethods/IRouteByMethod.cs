/*
 * Contract for one routing strategy: it asynchronously routes a single batch document, using its
 * output state, the route context and a placeholder replacer, and returns a route result.
 */
namespace PriraTor.Core.Routing.RouteByMethods;

using Contexts;
using PriraTor.Core.Documents;
using PriraTor.Placeholders;

public interface IRouteByMethod
{
    Task<RouteDocumentResult> RouteDocument(BatchDocument document,
                                            DocumentOutputContext document_output_state,
                                            RouteContext route_context,
                                            PlaceholderReplacer placeholder_replacer);
}
