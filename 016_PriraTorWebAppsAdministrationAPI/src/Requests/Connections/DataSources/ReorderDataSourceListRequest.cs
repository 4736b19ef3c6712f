/*
 * Ids that ReorderDataSourceListHandler passes to SortById for the cached list.
 */
namespace PriraTor.WebApps.Administration.API.Requests.Connections.DataSources
{
    using MediatR;
    using System.Collections.Generic;

    public class ReorderDataSourceListRequest : IRequest
    {
        public IList<Guid> Ids { get; set; }
    }
}
