/*
 * Handles a retry request for a pre-processor. It loads the PreProcessor from the event-store
 * repository by id and rejects the request when the processor is missing or its CurrentStage
 * differs from the stage the request names. Otherwise it calls Retry and commits the repository's
 * unit of work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using MediatR;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Commands
{
    public static class RetryProcessor
    {
        public class Handler : AsyncRequestHandler<RetryPreProcessorCommand>
        {
            private readonly IRepository<IDomainEvent> _repository;

            public Handler(IRepository<IDomainEvent> repository)
            {
                _repository = repository;
            }

            protected override async Task Handle(RetryPreProcessorCommand request, CancellationToken cancellationToken)
            {
                var processor = _repository.Get<PreProcessor>(request.PreProcessorId);

                if (processor == null)
                {
                    throw new InvalidOperationException("Processor does not exist");
                }

                // A request naming any stage other than CurrentStage throws, so the retry cannot
                // act on a stage the processor is no longer in.
                if (processor.CurrentStage != request.StageId)
                {
                    throw new InvalidOperationException("Current processor stage is not valid");
                }

                processor.Retry();
                // Commit follows Retry so the unit of work saves what Retry changed; both throw
                // paths above leave before anything is committed.
                await _repository.UnitOfWork.Commit(cancellationToken);
            }
        }
    }
}
