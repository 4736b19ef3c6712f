/*
 * Retries a pre-processor through MediatR. The handler loads the PreProcessor aggregate from the
 * event-store repository, requires that it exists and is at the stage the command names, calls
 * Retry, then commits the repository's unit of work.
 */
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using MediatR;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Commands
{
    public static class RetryPreProcessor
    {
        public class RetryPreProcessorCommandHandler : IRequestHandler<RetryPreProcessorCommand>
        {
            private readonly IRepository<IDomainEvent> _repository;

            public RetryPreProcessorCommandHandler(IRepository<IDomainEvent> repository)
            {
                _repository = repository;
            }

            public async Task Handle(RetryPreProcessorCommand request,
                CancellationToken cancellationToken)
            {
                var aggregate = _repository.Get<PreProcessor>(request.PreProcessorId);

                if (aggregate == null)
                {
                    throw new InvalidOperationException("Processor does not exist");
                }

                // A command naming any stage other than the current one fails here, so a stale
                // retry cannot act on a stage the processor has already left.
                if (aggregate.CurrentStage != request.StageId)
                {
                    throw new InvalidOperationException("Current processor stage is not valid");
                }

                aggregate.Retry();

                // What Retry changed is saved by this commit, the only step that receives the
                // token.
                await _repository.UnitOfWork.Commit(cancellationToken);
            }
        }
    }
}
