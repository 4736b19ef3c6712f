using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries
{
    /// <summary>
    /// Request for a single data Query by Id.
    /// </summary>
    public class GetDataQueryRequest : IRequest<DataQuery>
    {
        public Guid Id { get; }

        /// <summary>
        /// No check here; Guid.Empty reaches the handler like any Id.
        /// </summary>
        public GetDataQueryRequest(Guid id)
        {
            Id = id;
        }
    }
}
