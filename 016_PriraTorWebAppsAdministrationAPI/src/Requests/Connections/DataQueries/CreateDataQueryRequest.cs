/*
 * Carries a data query to create; its handler returns the same object with a new id.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;

public class CreateDataQueryRequest : IRequest<DataQuery>
{
    public DataQuery DataQuery { get; }

    public CreateDataQueryRequest(DataQuery dataQuery)
    {
        DataQuery = dataQuery;
    }
}
