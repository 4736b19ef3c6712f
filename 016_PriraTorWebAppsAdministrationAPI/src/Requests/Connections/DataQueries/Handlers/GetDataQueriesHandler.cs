/*
 * Returns every cached connection data query mapped to the API model, each annotated with the
 * number of uses that a mediator usage lookup reports for it.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.Infrastructure;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries.Handlers;

public class GetDataQueriesHandler : IRequestHandler<GetDataQueriesRequest, DataQuery[]>
{

    private readonly SettingsManager _settingsManager;
    private readonly IMediator _mediator;
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        return new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<ConnectionsProfile>();
        }).CreateMapper();
    }

    public GetDataQueriesHandler(SettingsManager settingsManager, IMediator mediator)
    {
        _settingsManager = settingsManager;
        _mediator = mediator;
    }

    public async Task<DataQuery[]> Handle(GetDataQueriesRequest request, CancellationToken cancellationToken)
    {
        var results = Mapper.Map<DataQuery[]>(_settingsManager.Cached.ConnectionDataQueries);

        // Lookups run one at a time, one mediator request per query that has an id, so the cost
        // grows with the number of cached queries.
        foreach (var dataQuery in results)
        {
            // Queries without an id get no lookup and keep whatever use count the mapping gave
            // them.
            if (dataQuery.Id == null) continue;

            var usageResponse = await _mediator.Send(new GetDataQueryUsageRequest(dataQuery.Id.Value));

            dataQuery.DataQueryUses = usageResponse.DataQueryUsage.Count();
        }

        return results;
    }
}
