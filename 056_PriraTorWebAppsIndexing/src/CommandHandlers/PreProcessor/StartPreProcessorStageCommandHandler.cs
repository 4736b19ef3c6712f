/*
 * Starts a stage of a preprocessor. A job is first created for the processor and stage through the
 * preprocessing repository. The processor then records that stage as started with the new job id,
 * and the job id is returned after committing.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.PreProcessor;

using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.PreProcessor;
using MediatR;
using Serilog;

class StartPreProcessorStageCommandHandler : IRequestHandler<StartPreProcessorStageCommand, Guid>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly IPreProcessingRepository _processingRepository;
    private readonly ILogger _logger = Log.ForContext<StartPreProcessorStageCommandHandler>();

    public StartPreProcessorStageCommandHandler(IRepository<IDomainEvent> repository, IPreProcessingRepository processingRepository)
    {
        _repository = repository;
        _processingRepository = processingRepository;
    }

    public async Task<Guid> Handle(StartPreProcessorStageCommand request, CancellationToken cancellationToken)
    {
        // The job is created before the processor is loaded or checked. A missing processor or a
        // rejected StartStage therefore happens after CreateJob has already run.
        var jobId = await _processingRepository.CreateJob(request.ProcessorId, request.StageId);

        var preProc = _repository.Get<PreProcessor>(request.ProcessorId) ?? throw new InvalidOperationException("Processor does not exist");
        try
        {
            preProc.StartStage(request.StageId, jobId);
        }
        catch (InvalidOperationException e)
        {
            // A processor state that rejects StartStage is logged as a warning and rethrown
            // unchanged. The caller still sees the failure, and the commit below is never reached.
            _logger.Warning(e, "Failed to start stage, as the state of the processor does not support it");
            throw;
        }

        await _repository.UnitOfWork.Commit(cancellationToken);
        // The returned id is the one CreateJob produced, the same id that was passed to
        // StartStage.
        return jobId;
    }
}
