/*
 * Empty request message whose handler answers with an array of data queries.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries;


public class GetDataQueriesRequest : IRequest<DataQuery[]>
{
}
