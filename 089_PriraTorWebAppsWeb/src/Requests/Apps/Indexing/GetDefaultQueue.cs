/*
 * MediatR query asking for the default queue of a page, answered as a nullable Guid.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class GetDefaultQueue : IRequest<Guid?>
    {
        public GetDefaultQueue(string pageId)
        {
            PageId = pageId;
        }

        public string PageId { get; }
    }
}
