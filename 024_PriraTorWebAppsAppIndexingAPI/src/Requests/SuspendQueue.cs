/*
 * Asks a handler to suspend the queue with this id; returns nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests
{
    public class SuspendQueue : IRequest
    {
        public SuspendQueue([NotNull] Guid queueId)
        {
            QueueId = queueId;
        }

        public Guid QueueId { get; }
    }
}
