/*
 * Deletes an integration instance by id unless something still uses it. The usage check runs first
 * through another mediator request. The instance is then removed from the cached integration
 * settings, and the settings are saved.
 */
using PriraTor.WebApps.Administration.API.Requests.Integrations.Connectors;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using System.Net;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN
{
    public class DeleteIntegrationInstance : IRequest<bool>
    {
        public DeleteIntegrationInstance(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        public Guid InstanceId { get; }
    }
}

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.BRILELIN.Handlers
{
    public class DeleteIntegrationInstanceHandler : IRequestHandler<DeleteIntegrationInstance, bool>
    {
        private readonly SettingsManager _settingsManager;
        private readonly IMediator _mediator;

        public DeleteIntegrationInstanceHandler(SettingsManager settingsManager, IMediator mediator)
        {
            _settingsManager = settingsManager;
            _mediator = mediator;
        }

        public async Task<bool> Handle(DeleteIntegrationInstance request, CancellationToken cancellationToken)
        {
            // Usage is checked before anything changes, so a rejected delete leaves the settings
            // untouched.
            var usageResponse = await _mediator.Send(new GetConnectorUsageRequest(request.InstanceId));

            if (usageResponse.Usages.Any())
            {
                // Any usage at all blocks the delete with a 400 response.
                throw new HttpResponseException(HttpStatusCode.BadRequest, "Connector is in use and cannot be deleted");
            }

            // First throws if no cached instance has this id, so an unknown id does not reach
            // Save.
            var existing = _settingsManager.Cached.IntegrationSettings.Instances.First(i => i.Id == request.InstanceId);

            _settingsManager.Cached.IntegrationSettings.Instances.Remove(existing);

            // The removal lives only in the cached settings until this save runs.
            await _settingsManager.Save(true);

            // The method returns true on every path that does not throw.
            return true;
        }
    }
}
