using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources
{
    /// <summary>
    /// Requests a single data source by Id.
    /// </summary>
    public class GetDataSourceRequest : IRequest<DataSource>
    {
        public Guid Id { get; }

        /// <summary>
        /// Id is fixed at construction; any Guid, including Guid.Empty, is accepted.
        /// </summary>
        public GetDataSourceRequest(Guid id)
        {
            Id = id;
        }
    }
}
