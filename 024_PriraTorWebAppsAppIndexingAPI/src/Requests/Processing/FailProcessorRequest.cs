/*
 * MediatR request carrying the id of a processor to fail; its handler answers with a Guid.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class FailProcessorRequest : IRequest<Guid>
    {
        public FailProcessorRequest(Guid processorId)
        {
            ProcessorId = processorId;
        }

        public Guid ProcessorId { get; }
    }
}
