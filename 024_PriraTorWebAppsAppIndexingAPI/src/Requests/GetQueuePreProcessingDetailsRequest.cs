/*
 * Carries a queue id to the handler that returns that queue's pre-processing summary; the id stays
 * settable.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests;

public class GetQueuePreProcessingDetailsRequest: IRequest<PreProcessingSummary>
{
    public GetQueuePreProcessingDetailsRequest(Guid queueId)
    {
        QueueId = queueId;
    }

    public Guid QueueId { get; set; }
}
