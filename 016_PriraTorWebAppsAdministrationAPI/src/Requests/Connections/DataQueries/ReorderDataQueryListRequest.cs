/*
 * Carries a list of data query ids for reordering; the request returns no value.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataQueries
{
    using MediatR;
    using System.Collections.Generic;

    public class ReorderDataQueryListRequest : IRequest
    {
        public IList<Guid> Ids { get; set; }
    }

}
