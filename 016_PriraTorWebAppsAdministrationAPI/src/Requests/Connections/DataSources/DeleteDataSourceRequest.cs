/*
 * MediatR command holding the Guid of the data source to delete; the non-generic IRequest means
 * its handler returns nothing.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources
{
    public class DeleteDataSourceRequest : IRequest
    {
        public Guid Id { get; }

        public DeleteDataSourceRequest(Guid id)
        {
            Id = id;
        }
    }
}
