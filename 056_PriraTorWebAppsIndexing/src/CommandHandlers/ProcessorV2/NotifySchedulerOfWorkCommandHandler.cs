/*
 * Passes a notice that work is available to the processing stage scheduler, with the processor,
 * action and stage ids unchanged. The scheduler call is given no cancellation token.
 */
using PriraTor.WebApps.Indexing.ProcessManagers.ProcessItemV2;
using PriraTor.WebApps.Indexing.Services;
using MediatR;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class NotifySchedulerOfWorkCommandHandler : IRequestHandler<NotifySchedulerOfWorkCommand>
{
    private readonly IProcessingStageScheduler _scheduler;

    public NotifySchedulerOfWorkCommandHandler(IProcessingStageScheduler scheduler)
    {
        _scheduler = scheduler;
    }

    public async Task Handle(NotifySchedulerOfWorkCommand request, CancellationToken cancellationToken)
    {
        await _scheduler.Schedule(request.ProcessorId, request.ActionId, request.StageId);
    }
}
