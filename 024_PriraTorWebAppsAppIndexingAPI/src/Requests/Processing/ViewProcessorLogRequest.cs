/*
 * Requests the log for the processor with ProcessorId, answered with a disposable
 * GetProcessorJobLogResponse holding the log stream.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class ViewProcessorLogRequest : IRequest<GetProcessorJobLogResponse>
    {
        public ViewProcessorLogRequest(Guid processorId)
        {
            ProcessorId = processorId;
        }

        public Guid ProcessorId { get; }
    }
}
