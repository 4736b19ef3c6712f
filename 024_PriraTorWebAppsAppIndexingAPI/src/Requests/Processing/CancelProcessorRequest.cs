/*
 * MediatR request carrying the id of a processor to cancel; its handler answers with a Guid.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class CancelProcessorRequest : IRequest<Guid>
    {
        public CancelProcessorRequest(Guid processorId)
        {
            ProcessorId = processorId;
        }

        public Guid ProcessorId { get; }
    }
}
