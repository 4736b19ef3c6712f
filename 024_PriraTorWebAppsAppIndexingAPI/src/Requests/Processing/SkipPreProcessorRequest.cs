/*
 * MediatR request carrying the id of a pre-processor to skip; its handler answers with a Guid.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class SkipPreProcessorRequest : IRequest<Guid>
    {
        public SkipPreProcessorRequest(Guid processorId)
        {
            ProcessorId = processorId;
        }

        public Guid ProcessorId { get; }
    }
}
