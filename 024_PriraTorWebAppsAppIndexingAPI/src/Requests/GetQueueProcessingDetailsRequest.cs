/*
 * Carries a queue id to the handler that returns that queue's processing summary; the id stays
 * settable.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests;

public class GetQueueProcessingDetailsRequest: IRequest<ProcessingSummary>
{
    public GetQueueProcessingDetailsRequest(Guid queueId)
    {
        QueueId = queueId;
    }

    public Guid QueueId { get; set; }
}
