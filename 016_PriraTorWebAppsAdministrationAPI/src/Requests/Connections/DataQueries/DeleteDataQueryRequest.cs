/*
 * MediatR command holding the Guid of the data query to delete; its handler returns no value.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries
{
    public class DeleteDataQueryRequest : IRequest
    {
        public Guid Id { get; }

        public DeleteDataQueryRequest(Guid id)
        {
            Id = id;
        }
    }
}
