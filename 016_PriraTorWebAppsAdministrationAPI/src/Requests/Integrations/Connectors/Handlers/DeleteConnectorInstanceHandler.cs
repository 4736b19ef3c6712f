/*
 * Deletes a connector instance only when nothing uses it. It first sends GetConnectorUsageRequest
 * for the Id through the mediator, and if any usage comes back it rejects the request with 400 Bad
 * Request.
 */
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Integrations.Connectors;
using PriraTor.WebApps.Connectors;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors.Handlers;

public class DeleteConnectorInstanceHandler : IRequestHandler<DeleteConnectorInstanceRequest>
{
    private readonly ConnectorInstancesManager _instancesManager;
    private readonly IMediator _mediator;

    public DeleteConnectorInstanceHandler(ConnectorInstancesManager instancesManager,
        IMediator mediator)
    {
        _instancesManager = instancesManager;
        _mediator = mediator;
    }

    public async Task Handle(DeleteConnectorInstanceRequest request, CancellationToken cancellationToken)
    {
        var response = await _mediator.Send(new GetConnectorUsageRequest(request.Id));
        if (response.Usages.Any())
        {
            throw new HttpResponseException(HttpStatusCode.BadRequest, "Connector is in use and cannot be deleted");
        }
        
        // Reached only after the usage check, so this handler never passes an instance that has
        // usages to DeleteAsync.
        await _instancesManager.DeleteAsync(request.Id);
    }
}
