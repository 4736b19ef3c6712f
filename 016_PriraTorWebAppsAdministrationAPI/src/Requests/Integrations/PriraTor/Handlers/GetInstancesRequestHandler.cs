/*
 * Lists all configured server instances as API models and tests each one's connection before
 * returning them. The instances are mapped in one step from the service. Then, one instance at a
 * time, a TestConnectionRequest is built from the instance's endpoint, authentication and SSL
 * setting and sent through the mediator.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class GetInstancesRequestHandler : IRequestHandler<GetInstancesRequest, Models.Integrations.PriraTor.Instance[]>
{
    /// <summary>
    /// Built once in the static constructor and shared by every handler instance.
    /// </summary>
    private static readonly IMapper Mapper;
    private readonly IMediator _mediator;

    private readonly IPriraTorServerService _service;

    static GetInstancesRequestHandler()
    {
        var mapperConfig = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<global::PriraTor.WebApps.Integrations.PriraTor.Instance, Models.Integrations.PriraTor.Instance>();
            cfg.AddProfile<PriraTorAdministrationProfile>();
            cfg.AddProfile<OAuthAdministrationProfile>();
        });

        Mapper = mapperConfig.CreateMapper();
    }

    public GetInstancesRequestHandler(IPriraTorServerService service, IMediator mediator)
    {
        _service = service;
        _mediator = mediator;
    }


    public async Task<Models.Integrations.PriraTor.Instance[]> Handle(GetInstancesRequest request, CancellationToken cancellationToken)
    {
        var instances = Mapper.Map<Models.Integrations.PriraTor.Instance[]>(_service.GetInstances());
        foreach (var instance in instances)
        {
            // The tests run one after another, so total latency grows with the number of
            // instances; an empty list sends no requests and returns an empty array.
            var result = await _mediator.Send(new TestConnectionRequest(new PriraTorServerTestRequest
            {
                IgnoreSslErrors = instance.IgnoreSslErrors,
                Address = instance.Endpoint,
                Authentication = instance.Authentication
            }));
            // Only failures change the model: Status takes the failure reason, while instances
            // that pass keep the Status that came from mapping.
            if (!result.IsSuccess)
                instance.Status = result.Reason;
        }

        return instances;
    }
}
