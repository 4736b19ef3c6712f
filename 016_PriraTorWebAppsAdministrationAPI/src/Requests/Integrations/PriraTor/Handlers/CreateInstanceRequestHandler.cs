/*
 * Creates an instance in three steps. The payload is mapped to the integration Instance and
 * created through the server service. The instance is then read back using the value that create
 * returns and mapped to the API model.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Integrations.PriraTor;
using MediatR;
using PriraTorIntegration = PriraTor.WebApps.Integrations.PriraTor.Instance;
using Instance = PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor.Instance;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class CreateInstanceRequestHandler : IRequestHandler<CreateInstanceRequest, Instance>
{
    /// <summary>
    /// Built once and shared by every handler object. It combines the inline payload map with the
    /// two added profiles.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private readonly IPriraTorServerService _service;

    private static IMapper createMapper() =>
        new MapperConfiguration(cfg =>
        {
            // Id is ignored, so the payload cannot set the new instance's identifier.
            cfg.CreateMap<UpdateInstancePayload, PriraTorIntegration>()
                .ForMember(i => i.Id, c => c.Ignore());
            cfg.AddProfile<PriraTorAdministrationProfile>();
            cfg.AddProfile<OAuthAdministrationProfile>();
        }).CreateMapper();

    public CreateInstanceRequestHandler(IPriraTorServerService service)
    {
        _service = service;
    }
    
    public async Task<Instance> Handle(CreateInstanceRequest request, CancellationToken cancellationToken)
    {
        var createResult = await _service.CreateInstance(Mapper.Map<PriraTorIntegration>(request.Instance));
        // Reading the instance back makes the response show what the service holds, not the
        // submitted payload.
        var instance = await _service.GetInstance(createResult);

        return Mapper.Map<Instance>(instance);
    }
}
