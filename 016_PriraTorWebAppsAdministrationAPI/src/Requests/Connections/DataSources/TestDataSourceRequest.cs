/*
 * Wraps a data source whose Type and connection string TestDataSourceHandler tries to open; the
 * answer is a string.
 */
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources
{
    public class TestDataSourceRequest : IRequest<string>
    {
        public DataSource DataSource { get; set; }

        public TestDataSourceRequest(DataSource dataSource)
        {
            DataSource = dataSource;
        }
    }
}
