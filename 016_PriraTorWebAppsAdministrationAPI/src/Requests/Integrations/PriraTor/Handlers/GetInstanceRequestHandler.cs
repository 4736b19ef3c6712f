/*
 * Returns one server instance by id, fetched from the server service and mapped to the API model.
 * The mapper is created once in a static field from two profiles: the administration profile,
 * which pairs the API and integration Instance types and their authentication subclasses, and the
 * OAuth administration profile.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Integrations.PriraTor;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class GetInstanceRequestHandler : IRequestHandler<GetInstanceRequest, Models.Integrations.PriraTor.Instance>
{
    private static readonly IMapper Mapper = createMapper();
    private readonly IPriraTorServerService _service;

    private static IMapper createMapper()
    {
        var mapperConfig = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<PriraTorAdministrationProfile>();
            cfg.AddProfile<OAuthAdministrationProfile>();
        });
        return mapperConfig.CreateMapper();
    }

    public GetInstanceRequestHandler(IPriraTorServerService service)
    {
        _service = service;
    }
    
    public async Task<Models.Integrations.PriraTor.Instance> Handle(GetInstanceRequest request, CancellationToken cancellationToken)
    {
        var instance = await _service.GetInstance(request.Id);
        // Authentication objects become their matching API subclasses through the profile's
        // included base maps.
        return Mapper.Map<Models.Integrations.PriraTor.Instance>(instance);
    }
}
