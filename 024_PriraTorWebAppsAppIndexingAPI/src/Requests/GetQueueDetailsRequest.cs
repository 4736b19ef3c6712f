/*
 * Carries one queue id to the MediatR handler that returns that queue's details.
 */
using System;
using PriraTor.WebApps.App.Indexing.API.Models;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class GetQueueDetailsRequest: IRequest<QueueDetails>
    {
        public GetQueueDetailsRequest(Guid queueId)
        {
            QueueId = queueId;
        }

        public Guid QueueId { get; }
    }
}
