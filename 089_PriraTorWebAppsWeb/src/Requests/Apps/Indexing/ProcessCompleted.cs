/*
 * MediatR request reporting that processing finished on a page, answered with a string. The
 * constructor throws ArgumentNullException for a null page id. Source queue, filter and action id
 * default to null. QueueId, ItemId and ProcessorId are assigned after construction.
 */
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class ProcessCompleted : IRequest<string>
    {
        public ProcessCompleted(string pageId, Guid? sourceQueueId = null, string? filter = null, Guid? actionId = null)
        {
            PageId = pageId ?? throw new ArgumentNullException(nameof(pageId));
            SourceQueueId = sourceQueueId;
            Filter = filter;
            ActionId = actionId;
        }

        public string PageId { get; }

        public Guid? SourceQueueId { get; }

        public Guid QueueId { get; set; }

        public string? Filter { get; set; }

        public Guid? ActionId { get; }

        public Guid? ItemId { get; set; }

        public Guid ProcessorId { get; set; }
    }
}
