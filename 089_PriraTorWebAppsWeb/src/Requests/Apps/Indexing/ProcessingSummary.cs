// Written for the build: the request ProcessingSummaryHandler answers (the last processing runs of one queue).
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing
{
    public class ProcessingSummary : IRequest<ProcessingSummaryResponse>
    {
        public ProcessingSummary(Guid queueId)
        {
            QueueId = queueId;
        }

        public Guid QueueId { get; }
    }
}
