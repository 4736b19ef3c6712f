/*
 * Carries a data source to create; its handler returns the same object with a new id.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources
{
    public class CreateDataSourceRequest : IRequest<DataSource>
    {
        public DataSource DataSource { get; }

        public CreateDataSourceRequest(DataSource dataSource)
        {
            DataSource = dataSource;
        }
    }
}
