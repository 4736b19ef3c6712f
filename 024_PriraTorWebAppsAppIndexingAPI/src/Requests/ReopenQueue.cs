/*
 * Asks a handler to reopen the queue with this id; returns nothing.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class ReopenQueue : IRequest
    {
        public ReopenQueue(Guid queueId)
        {
            QueueId = queueId;
        }

        public Guid QueueId { get; }
    }
}
