// Interface the code implements and calls; written from its implementors (the *Handler classes beside it)
// and its caller ConnectorActionExecutor.
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Core.Integrations.Connectors.Commands;

public interface IConnectorActionRequestHandler<TActionProvider, TRequest, TResponse>
    where TActionProvider : class, IActionProvider
    where TRequest : IConnectorActionRequest
    where TResponse : ConnectorActionResult, new()
{
    Task<TResponse> ExecuteAsync(TRequest request, ActionContext<TActionProvider> action_context, CancellationToken cancellation_token);
}
