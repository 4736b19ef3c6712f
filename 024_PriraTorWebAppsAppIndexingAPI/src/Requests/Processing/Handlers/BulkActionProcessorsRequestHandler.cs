// Written for the build: IndexingProcessingController's bulk actions send BulkActionPreProcessorsRequest and
// BulkActionProcessorsRequest and nothing handled them. As 016's ProcessingActionRequestHandlers do for the
// administration's bulk forms, each listed pre-processor or processor is sent the single request of the action, whose
// handler checks and does it.
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;

public class BulkActionProcessorsRequestHandler : IRequestHandler<BulkActionPreProcessorsRequest>, IRequestHandler<BulkActionProcessorsRequest>
{
    private readonly IMediator _mediator;

    public BulkActionProcessorsRequestHandler(IMediator mediator) => _mediator = mediator;

    public async Task Handle(BulkActionPreProcessorsRequest request, CancellationToken cancellationToken)
    {
        foreach (var id in request.PreProcessorModel.ProcessorIds)
        {
            switch (request.PreProcessorModel.Action)
            {
                case BulkPreProcessorAction.Cancel:
                    await _mediator.Send(new CancelPreProcessorRequest(id), cancellationToken);
                    break;
                case BulkPreProcessorAction.Retry:
                    await _mediator.Send(new RetryPreProcessorRequest(id), cancellationToken);
                    break;
                case BulkPreProcessorAction.Skip:
                    await _mediator.Send(new SkipPreProcessorRequest(id), cancellationToken);
                    break;
            }
        }
    }

    public async Task Handle(BulkActionProcessorsRequest request, CancellationToken cancellationToken)
    {
        foreach (var id in request.ProcessorModel.ProcessorIds)
        {
            switch (request.ProcessorModel.Action)
            {
                case BulkProcessorAction.Cancel:
                    await _mediator.Send(new CancelProcessorRequest(id), cancellationToken);
                    break;
                case BulkProcessorAction.Retry:
                    await _mediator.Send(new RetryProcessorRequest(id), cancellationToken);
                    break;
                case BulkProcessorAction.Fail:
                    await _mediator.Send(new FailProcessorRequest(id), cancellationToken);
                    break;
            }
        }
    }
}
