/*
 * MediatR request that names a queue by id and returns no value.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests;

public class CloseQueue : IRequest
    {
        public Guid QueueId { get; }

        public  CloseQueue(Guid queueId)
        {
            QueueId = queueId;
        }
    }
