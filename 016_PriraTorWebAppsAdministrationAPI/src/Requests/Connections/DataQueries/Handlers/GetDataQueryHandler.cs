/*
 * Looks up one cached connection data query by id and returns it mapped to the API model, without
 * asking for its usage count.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries.Handlers;

public class GetDataQueryHandler : IRequestHandler<GetDataQueryRequest, DataQuery>
{
    private readonly SettingsManager _settingsManager;
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<ConnectionsProfile>();
        }).CreateMapper();
    }

    public GetDataQueryHandler(SettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    /// <summary>
    /// Nothing is awaited, so the handler completes synchronously; an id with no match passes the
    /// FirstOrDefault default into the mapper.
    /// </summary>
    public async Task<DataQuery> Handle(GetDataQueryRequest request, CancellationToken cancellationToken)
    {
        return Mapper.Map<DataQuery>(_settingsManager.Cached.ConnectionDataQueries
            .FirstOrDefault(r => r.Id == request.Id));
    }
}
