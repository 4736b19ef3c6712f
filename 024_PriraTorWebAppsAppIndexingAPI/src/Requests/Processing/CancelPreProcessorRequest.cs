/*
 * MediatR request carrying the id of a pre-processor to cancel; its handler answers with a Guid.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class CancelPreProcessorRequest : IRequest<Guid>
    {
        public CancelPreProcessorRequest(Guid processorId)
        {
            ProcessorId = processorId;
        }

        public Guid ProcessorId { get; }
    }
}
