/*
 * Fetches the routes for an instance id from the server service and maps them to API route models.
 * A single static mapper, built once, holds the route maps in both directions. It also holds the
 * Guid and string conversions the maps rely on.
 */
using AutoMapper;
using PriraTor.WebApps.Integrations.PriraTor;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Integrations.PriraTor.Handlers
{
    public class GetRoutesRequestHandler : IRequestHandler<GetRoutesRequest, Models.Integrations.PriraTor.Route[]>
    {
        /// <summary>
        /// Built once for the type and shared by every handler instance.
        /// </summary>
        private static readonly IMapper Mapper = CreateMapper();
        private readonly IPriraTorServerService _service;

        public GetRoutesRequestHandler(IPriraTorServerService service)
        {
            _service = service;
        }

        public async Task<Models.Integrations.PriraTor.Route[]> Handle(GetRoutesRequest request, CancellationToken cancellationToken)
        {
            var routes = await _service.GetRoutes(request.InstanceId, cancellationToken);
            return Mapper.Map<Models.Integrations.PriraTor.Route[]>(routes.ToArray());
        }

        private static IMapper CreateMapper() =>
            new MapperConfiguration(cfg =>
            {
                // ReverseMap also lets API models map back to service routes.
                cfg.CreateMap<WebApps.Integrations.PriraTor.Route, Models.Integrations.PriraTor.Route>().ReverseMap();

                // The server contract's Uid becomes the route Id; other members map by name.
                cfg.CreateMap<Server.Api.Contracts.Models.Route, WebApps.Integrations.PriraTor.Route>()
                    .ForMember(route => route.Id, expression => expression.MapFrom(route => route.Uid));

                // Format "D" writes the hyphenated 36-character form.
                cfg.CreateMap<Guid, string>().ConvertUsing(guid => guid.ToString("D"));
                // A string that does not parse as a Guid, including an empty one, maps to
                // Guid.Empty rather than throwing.
                cfg.CreateMap<string, Guid>().ConvertUsing((s, _) => Guid.TryParse(s, out var guid) ? guid : Guid.Empty);
            }).CreateMapper();
    }
}
