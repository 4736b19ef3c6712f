/*
 * Updates a stored server instance and returns it as stored. The payload is mapped to the service
 * instance without its id; the id from the request is used instead. After the update, the handler
 * reads the instance back and maps it to the API model.
 */
using AutoMapper;
using PriraTor.WebApps.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers
{
    public class UpdateInstanceRequestHandler : IRequestHandler<UpdateInstanceRequest, Models.Integrations.PriraTor.Instance>
    {
        /// <summary>
        /// Built once and shared, combining the payload map with both administration profiles.
        /// </summary>
        private static readonly IMapper Mapper = getMapper();
        
        private readonly IPriraTorServerService _service;

        private static IMapper getMapper()
        {
            return new MapperConfiguration(cfg =>
            {
                // Ignoring Id means the payload can never change which instance is updated.
                cfg.CreateMap<Models.Integrations.PriraTor.UpdateInstancePayload, WebApps.Integrations.PriraTor.Instance>().ForMember(instance => instance.Id, expression => expression.Ignore());
                cfg.AddProfile<PriraTorAdministrationProfile>();
                cfg.AddProfile<OAuthAdministrationProfile>();
            }).CreateMapper();
        }

        public UpdateInstanceRequestHandler(IPriraTorServerService service)
        {
            _service = service;
        }
        
        public async Task<Models.Integrations.PriraTor.Instance> Handle(UpdateInstanceRequest request, CancellationToken cancellationToken)
        {
            // This id is used for both the update and the re-read.
            var existingId = request.Id;
            await _service.UpdateInstance(existingId, Mapper.Map<WebApps.Integrations.PriraTor.Instance>(request.Instance));
            // Re-reading after the update returns the stored state, not just what the caller sent.
            var updated = await _service.GetInstance(existingId);
            return Mapper.Map<Models.Integrations.PriraTor.Instance>(updated);
        }
    }
}
