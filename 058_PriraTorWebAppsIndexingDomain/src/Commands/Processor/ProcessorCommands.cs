/*
 * Two MediatR requests that return no response, each carrying only a Guid identifier that is set
 * once in its constructor and read-only afterward.
 */
using MediatR;
using System;

namespace PriraTor.WebApps.Indexing.Domain.Commands.Processor
{
    public class QueueNextStageCommand : IRequest
    {
        public Guid Id { get; }

        public QueueNextStageCommand(Guid id)
        {
            Id = id;
        }
    }
    public class StartProcessorCommand : IRequest
    {
        public Guid Id { get; }
        public StartProcessorCommand(Guid id)
        {
            Id = id;
        }
    }
}
