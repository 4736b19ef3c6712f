/*
 * MediatR request carrying the id of a processor to retry; its handler answers with a Guid.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class RetryProcessorRequest : IRequest<Guid>
    {
        public RetryProcessorRequest(Guid processorId)
        {
            ProcessorId = processorId;
        }

        public Guid ProcessorId { get; }
    }
}
