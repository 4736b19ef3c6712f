/*
 * Asks for every usage of one data source; the delete and list handlers send it.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources;

public class GetDataSourceUsageRequest : IRequest<GetDataSourceUsageResponse>
{
    public Guid Id { get; set; }

    public GetDataSourceUsageRequest(Guid id)
    {
        Id = id;
    }
}
