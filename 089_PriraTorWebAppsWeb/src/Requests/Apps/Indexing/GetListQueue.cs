/*
 * MediatR query for the ListModel of a queue, with an optional filter string.
 */
using PriraTor.WebApps.Web.Models.Apps.Indexing;
using MediatR;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing;

public class GetListQueue(Guid queueId) : IRequest<ListModel?>
{
    public Guid QueueId { get; } = queueId;

    public string? Filter { get; set; }
}
