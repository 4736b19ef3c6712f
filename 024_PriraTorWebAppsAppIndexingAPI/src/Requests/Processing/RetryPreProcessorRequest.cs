/*
 * MediatR request carrying the id of a pre-processor to retry; its handler answers with a Guid.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class RetryPreProcessorRequest : IRequest<Guid>
    {
        public RetryPreProcessorRequest(Guid processorId)
        {
            ProcessorId = processorId;
        }

        public Guid ProcessorId { get; }
    }
}
