/*
 * Deletes an instance by passing the request's Id to the server service. No value is returned, and
 * exceptions from RemoveInstance reach the caller.
 */
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class DeleteInstanceRequestHandler : IRequestHandler<DeleteInstanceRequest>
{
    private readonly IPriraTorServerService _service;

    public DeleteInstanceRequestHandler(IPriraTorServerService service)
    {
        _service = service;
    }

    public async Task Handle(DeleteInstanceRequest request, CancellationToken cancellationToken)
    {
        await _service.RemoveInstance(request.Id);
    }
}
