/*
 * Records a successful preprocessing job by finishing the processor's stage with a Succeeded
 * result. The stage resolver looks up the following stage from the finished stage's id.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;

using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using PriraTor.WebApps.Indexing.Services;
using MediatR;

public class CompletePreProcessingJobCommandHandler : IRequestHandler<CompletePreProcessingJobCommand>
{
    private readonly IStageResolverHelper _stageResolver;
    private readonly IRepository<IDomainEvent> _repository;

    public CompletePreProcessingJobCommandHandler(IStageResolverHelper stageResolver, IRepository<IDomainEvent> repository)
    {
        _stageResolver = stageResolver;
        _repository = repository;
    }

    public async Task Handle(CompletePreProcessingJobCommand request, CancellationToken cancellationToken)
    {
        // A missing processor throws before any result is built, so the resolver is never
        // consulted in that case.
        var prep = _repository.Get<PreProcessor>(request.ProcessorId) ?? throw new InvalidOperationException();
        // The next stage depends only on the request's StageId, not on the processor's state. For
        // example, finishing stage A sets NextStage to whatever GetNextStage(A) returns.
        prep.FinishStage(new PreProcessorJobResult
        {
            StageId = request.StageId,
            JobId = request.JobId,
            Status = JobResultStatus.Succeeded,
            NextStage = _stageResolver.GetNextStage(request.StageId)
        });

        // The commit is awaited; the returned task completes after the save does.
        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
