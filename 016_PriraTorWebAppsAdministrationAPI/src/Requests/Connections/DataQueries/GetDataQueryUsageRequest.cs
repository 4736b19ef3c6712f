/*
 * Asks for every usage of the data query with the given id.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;

public class GetDataQueryUsageRequest : IRequest<GetDataQueryUsageResponse>
{
    public Guid Id { get; set; }

    public GetDataQueryUsageRequest(Guid id)
    {
        Id = id;
    }
}
