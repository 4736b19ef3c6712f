/*
 * Empty message answered by GetDataQueriesHandler with every data source, decrypted.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources;

public class GetDataSourcesRequest : IRequest<DataSource[]>
{
}
