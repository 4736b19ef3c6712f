/*
 * Deletes an external API endpoint instance by request.InstanceId through the instance repository
 * and completes with Unit.Task.
 */
using PriraTor.WebApps.Administration.ExternalApi;
using MediatR;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi.Handlers
{
    /// <summary>
    /// Request handler for RemoveApiInstanceRequest
    /// </summary>
    public class RemoveExternalApiEndpointRequestHandler : IRequestHandler<RemoveApiInstanceRequest>
    {
        private readonly IExternalApiEndpointInstanceRepository _ExternalApiEndpointsInstanceRepository;

        public RemoveExternalApiEndpointRequestHandler(IExternalApiEndpointInstanceRepository ExternalApiEndpointsInstanceRepository)
        {
            _ExternalApiEndpointsInstanceRepository = ExternalApiEndpointsInstanceRepository;
        }

        public Task Handle(RemoveApiInstanceRequest request, CancellationToken cancellationToken)
        {
            // The handler completes once Delete returns, and the InstanceId is passed to the
            // repository unchanged, with no lookup beforehand.
            _ExternalApiEndpointsInstanceRepository.Delete(request.InstanceId);
            return Unit.Task;
        }
    }
}
