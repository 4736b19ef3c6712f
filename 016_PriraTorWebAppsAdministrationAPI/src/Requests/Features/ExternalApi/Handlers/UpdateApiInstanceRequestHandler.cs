/*
 * Updates a stored external API endpoint instance from an UpdateApiInstanceRequest. It loads the
 * instance by InstanceId and answers 404 Not Found when none exists. It then fetches the
 * connection settings of the instance's endpoint, so that ApiInstanceSettingMapper can map the
 * submitted settings against them. Name, description and settings are overwritten, the instance is
 * marked enabled, and the repository saves it before an information entry is logged.
 */
using PriraTor.WebApps.Administration.ExternalApi;
using PriraTor.WebApps.ExternalApi;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Serilog;

namespace PriraTor.WebApps.Administration.API.Requests.Features.ExternalApi.Handlers
{
    /// <summary>
    /// Request handler for UpdateApiInstanceRequest
    /// </summary>
    public class UpdateApiInstanceRequestHandler : IRequestHandler<UpdateApiInstanceRequest>
    {
        /// <summary>
        /// Serilog logger tagged with this handler type as its source context.
        /// </summary>
        private readonly Serilog.ILogger _logger = Log.ForContext<UpdateApiInstanceRequestHandler>();
        private readonly IExternalApiEndpointInstanceRepository _ExternalApiEndpointsInstanceRepository;
        private readonly IExternalApiEndpointService _endpointService;

        public UpdateApiInstanceRequestHandler(IExternalApiEndpointService endpointService,
            IExternalApiEndpointInstanceRepository externalApiEndpointsInstanceRepository)
        {
            _endpointService = endpointService;
            _ExternalApiEndpointsInstanceRepository = externalApiEndpointsInstanceRepository;
        }

        public async Task Handle(UpdateApiInstanceRequest request, CancellationToken cancellationToken)
        {
            var instance = _ExternalApiEndpointsInstanceRepository.Get(request.InstanceId);

            if (instance == null)
            {
                throw new HttpResponseException(HttpStatusCode.NotFound, null);
            }

            // The endpoint is taken from the stored instance, not from the request, so an update
            // cannot move an instance to another endpoint.
            var connection = await _endpointService.GetConnectionSettings(instance.EndpointId);

            instance.Name = request.Instance.Name;
            instance.Description = request.Instance.Description;
            // Enabled is set to true on every update, whatever its previous value.
            instance.Enabled = true;
            instance.EndpointId = instance.EndpointId;
            instance.Settings = ApiInstanceSettingMapper.MapSettings(request.Instance.Settings, connection);

            await _ExternalApiEndpointsInstanceRepository.Update(instance);
            _logger.Information("Endpoint instance {instanceId} updated. Returning to user", request.InstanceId);
        }
    }
}
