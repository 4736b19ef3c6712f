/*
 * MediatR query resolving the IPage for a queue id; the result may be null.
 */
using PriraTor.WebApps.Administration.Pages;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing;

public class GetPageFromQueueRequest(Guid queueId) : IRequest<IPage?>
{
    public Guid QueueId { get; set; } = queueId;
}
