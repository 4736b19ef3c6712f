/*
 * MediatR request for an array of indexing page models, parameterised by a settable PageId.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetIndexingPagesRequest : IRequest<IndexingPageModel[]>
    {
        public string PageId { get; set; }
    }
}
