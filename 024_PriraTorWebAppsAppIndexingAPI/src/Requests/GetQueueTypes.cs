/*
 * Requests the available queue type models; page id and type are both optional and stay null when
 * the caller omits them.
 */
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetQueueTypes : IRequest<QueueTypeModel[]>
    {
        public GetQueueTypes(string pageId = null, string type = null)
        {
            PageId = pageId;
            Type = type;
        }
        
        public string PageId { get; }
        
        public string Type { get; }
    }
}
