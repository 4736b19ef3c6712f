/*
 * Carries several queue ids and one action name as a MediatR request answered with an
 * ActionQueueResponse, the batch form of the single-queue action request.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Queues;

public class ActionQueuesRequest : IRequest<ActionQueueResponse>
{
    public ActionQueuesRequest(Guid[] queueIds, string action)
    {
        QueueIds = queueIds;
        Action = action;
    }

    public Guid[] QueueIds { get; set; }
    public string Action { get; set; }
}
