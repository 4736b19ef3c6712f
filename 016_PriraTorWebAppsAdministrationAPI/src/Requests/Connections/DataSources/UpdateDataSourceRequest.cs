/*
 * Target id plus replacement payload; the handler overwrites the payload's Id with DataSourceId
 * and keeps the stored connection string when the payload's is empty.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources
{
    public class UpdateDataSourceRequest : IRequest
    {
        public Guid DataSourceId { get; }
        public DataSource Payload { get; }

        public UpdateDataSourceRequest(Guid dataSourceId, DataSource DataSource)
        {
            DataSourceId = dataSourceId;
            Payload = DataSource;
        }
    }
}
