/*
 * Requests the log for the pre-processor with ProcessorId, answered with a disposable
 * GetProcessorJobLogResponse holding the log stream.
 */
using System;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing
{
    public class ViewPreProcessorLogRequest : IRequest<GetProcessorJobLogResponse>
    {
        public ViewPreProcessorLogRequest(Guid processorId)
        {
            ProcessorId = processorId;
        }

        public Guid ProcessorId { get; }
    }
}
