/*
 * Asks a handler to resume the queue with this id; returns nothing.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class ResumeQueue : IRequest
    {
        public ResumeQueue(Guid queueId)
        {
            QueueId = queueId;
        }

        public Guid QueueId { get; }
    }
}
