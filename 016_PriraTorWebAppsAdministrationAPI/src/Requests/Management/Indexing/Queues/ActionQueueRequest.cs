/*
 * Carries one queue id and an action name as a MediatR request, which ActionQueueRequestHandler
 * answers with an ActionQueueResponse after changing that queue's state.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Management.Indexing.Queues;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Queues;

public class ActionQueueRequest : IRequest<ActionQueueResponse>
{
    
    public ActionQueueRequest(Guid queueId, string action)
    {
        QueueId = queueId;
        Action = action;
    }

    public Guid QueueId { get; set; }
    public string Action { get; set; }
}
