/*
 * Fetches the document queues of one server instance and turns them into API models with a single
 * mapper built once per process. That mapper maps contract queues to integration queues, maps
 * integration queues to API queues in both directions, and converts between Guid and string
 * wherever a Guid member meets a string member.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Integrations.PriraTor;
using PriraTor.WebApps.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers;

public class GetDocumentQueuesRequestHandler : IRequestHandler<GetDocumentQueuesRequest, Models.Integrations.PriraTor.DocumentQueue[]>
{
    private static readonly IMapper Mapper = createMapper();
    private readonly IPriraTorServerService _service;

    private static IMapper createMapper()
    {
        var mapperConfig = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<global::PriraTor.WebApps.Integrations.PriraTor.DocumentQueue, Models.Integrations.PriraTor.DocumentQueue>()
                .ReverseMap();
            cfg.CreateMap<global::PriraTor.Server.Api.Contracts.Models.DocumentQueue,
                    global::PriraTor.WebApps.Integrations.PriraTor.DocumentQueue>()
                .ForMember(queue => queue.Id, expression => expression.MapFrom(queue => queue.Id));
            // Guids are written in the hyphenated "D" form: 32 hex digits grouped 8-4-4-4-12.
            cfg.CreateMap<Guid, string>()
                .ConvertUsing(guid => guid.ToString("D"));
            // Strings that do not parse become Guid.Empty rather than throwing, so a malformed id
            // raises no error at this point.
            cfg.CreateMap<string, Guid>()
                .ConvertUsing((s, _) => Guid.TryParse(s, out var result) ? result : Guid.Empty);
        });
        return mapperConfig.CreateMapper();
    }

    public GetDocumentQueuesRequestHandler(IPriraTorServerService service)
    {
        _service = service;
    }

    public async Task<Models.Integrations.PriraTor.DocumentQueue[]> Handle(GetDocumentQueuesRequest request, CancellationToken cancellationToken)
    {
        var queues = await _service.GetQueues(request.InstanceId, cancellationToken);
        // The service result is copied to an array and mapped element by element with the
        // integration-to-API map, so an empty result gives an empty array.
        return Mapper.Map<Models.Integrations.PriraTor.DocumentQueue[]>(queues.ToArray());
    }
}
