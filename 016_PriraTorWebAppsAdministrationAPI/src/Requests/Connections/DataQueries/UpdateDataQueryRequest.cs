/*
 * Pairs the id of the data query to update with its replacement payload, kept apart from the
 * payload's own Id.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;

public class UpdateDataQueryRequest : IRequest
{
    public Guid DataQueryId { get; }
    public DataQuery Payload { get; }

    public UpdateDataQueryRequest(Guid dataQueryId, DataQuery DataQuery)
    {
        DataQueryId = dataQueryId;
        Payload = DataQuery;
    }
}
