// Written for the build: the pre-processor and processor actions that AdministrationIndexingManagementController
// sends (not shipped). Each hands its item's processor on to the indexing domain command that does the work
// and answers the processor's id; the bulk forms apply their action to every listed processor.
using System.Net;
using PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;
using PriraTor.WebApps.Administration.API.Models.Indexing.Processor;
using PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Actions;
using PriraTor.WebApps.Indexing.Domain.Commands.PreProcessor;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing;

/// <summary>
/// Base of the single processor actions: each carries the processor's id, and the handler answers
/// that same id once the command has been sent.
/// </summary>
public abstract class ProcessorActionRequest : IRequest<Guid>
{
    protected ProcessorActionRequest(Guid processorId) => ProcessorId = processorId;

    public Guid ProcessorId { get; }
}

/// <summary>
/// Cancels the running stage of the pre-processor.
/// </summary>
public class CancelPreProcessorRequest : ProcessorActionRequest
{
    public CancelPreProcessorRequest(Guid processorId) : base(processorId) { }
}

/// <summary>
/// The handler retries the pre-processor's last loaded stage, and answers 404 if it has no stages.
/// </summary>
public class RetryPreProcessorRequest : ProcessorActionRequest
{
    public RetryPreProcessorRequest(Guid processorId) : base(processorId) { }
}

public class SkipPreProcessorRequest : ProcessorActionRequest
{
    public SkipPreProcessorRequest(Guid processorId) : base(processorId) { }
}

/// <summary>
/// Processor actions act on the v2 processors, whose ids are checked in the read model's
/// ProcessorsV2 set.
/// </summary>
public class CancelProcessorRequest : ProcessorActionRequest
{
    public CancelProcessorRequest(Guid processorId) : base(processorId) { }
}

public class FailProcessorRequest : ProcessorActionRequest
{
    public FailProcessorRequest(Guid processorId) : base(processorId) { }
}

public class RetryProcessorRequest : ProcessorActionRequest
{
    public RetryProcessorRequest(Guid processorId) : base(processorId) { }
}

/// <summary>
/// Applies one pre-processor action to every listed id, one id after another.
/// </summary>
public class BulkActionPreProcessorsRequest : IRequest
{
    public BulkActionPreProcessorsRequest(AdminBulkActionPreProcessorsModel preProcessors) => PreProcessors = preProcessors;

    public AdminBulkActionPreProcessorsModel PreProcessors { get; }
}

/// <summary>
/// Applies one processor action to every listed id, one id after another.
/// </summary>
public class BulkActionProcessorsRequest : IRequest
{
    public BulkActionProcessorsRequest(AdminBulkActionProcessorsModel processors) => Processors = processors;

    public AdminBulkActionProcessorsModel Processors { get; }
}

/// <summary>
/// Each single action first checks the read model and answers 404 for an unknown id, then sends the
/// matching indexing domain command through the mediator; the bulk handlers reuse those single
/// handlers.
/// </summary>
internal class ProcessingActionRequestHandlers :
    IRequestHandler<CancelPreProcessorRequest, Guid>,
    IRequestHandler<RetryPreProcessorRequest, Guid>,
    IRequestHandler<SkipPreProcessorRequest, Guid>,
    IRequestHandler<CancelProcessorRequest, Guid>,
    IRequestHandler<FailProcessorRequest, Guid>,
    IRequestHandler<RetryProcessorRequest, Guid>,
    IRequestHandler<BulkActionPreProcessorsRequest>,
    IRequestHandler<BulkActionProcessorsRequest>
{
    /// <summary>
    /// Sends the domain commands; their own handlers do the work.
    /// </summary>
    private readonly IMediator _mediator;
    /// <summary>
    /// Read model used only to check that an id exists or to find its stages; nothing is written
    /// through it.
    /// </summary>
    private readonly IndexingReadContext _read;

    public ProcessingActionRequestHandlers(IMediator mediator, IndexingReadContext read)
    {
        _mediator = mediator;
        _read = read;
    }

    public async Task<Guid> Handle(CancelPreProcessorRequest request, CancellationToken cancellationToken)
    {
        // The existence check comes first, so an unknown id answers 404 and never reaches the
        // command.
        await preProcessorExists(request.ProcessorId, cancellationToken);
        await _mediator.Send(new CancelRunningStageCommand(request.ProcessorId), cancellationToken);
        return request.ProcessorId;
    }

    /// <summary>Retries the pre-processor's last stage.</summary>
    public async Task<Guid> Handle(RetryPreProcessorRequest request, CancellationToken cancellationToken)
    {
        // Stages are loaded with the pre-processor because the retry needs a stage id;
        // AsNoTracking because nothing is saved.
        var preProcessor = await _read.PreProcessors.AsNoTracking().Include(y => y.Stages)
            .FirstOrDefaultAsync(y => y.Id == request.ProcessorId, cancellationToken)
            ?? throw new HttpResponseException(HttpStatusCode.NotFound);
        // The last stage in the loaded list is the one retried; a pre-processor with no stages
        // answers 404.
        var stage = preProcessor.Stages.LastOrDefault() ?? throw new HttpResponseException(HttpStatusCode.NotFound);
        await _mediator.Send(new RetryPreProcessorCommand(request.ProcessorId, stage.StageId), cancellationToken);
        return request.ProcessorId;
    }

    public async Task<Guid> Handle(SkipPreProcessorRequest request, CancellationToken cancellationToken)
    {
        await preProcessorExists(request.ProcessorId, cancellationToken);
        await _mediator.Send(new SkipPreProcessorCommand(request.ProcessorId), cancellationToken);
        return request.ProcessorId;
    }

    public async Task<Guid> Handle(CancelProcessorRequest request, CancellationToken cancellationToken)
    {
        // Checked against ProcessorsV2, not PreProcessors, since these ids name v2 processors.
        await processorExists(request.ProcessorId, cancellationToken);
        await _mediator.Send(new CancelProcessorV2Command(request.ProcessorId), cancellationToken);
        return request.ProcessorId;
    }

    public async Task<Guid> Handle(FailProcessorRequest request, CancellationToken cancellationToken)
    {
        await processorExists(request.ProcessorId, cancellationToken);
        await _mediator.Send(new FailProcessorV2Command(request.ProcessorId), cancellationToken);
        return request.ProcessorId;
    }

    public async Task<Guid> Handle(RetryProcessorRequest request, CancellationToken cancellationToken)
    {
        await processorExists(request.ProcessorId, cancellationToken);
        await _mediator.Send(new RetryProcessorV2Command(request.ProcessorId), cancellationToken);
        return request.ProcessorId;
    }

    public async Task Handle(BulkActionPreProcessorsRequest request, CancellationToken cancellationToken)
    {
        // Ids are acted on in list order; if one throws, the loop stops, the ids before it have
        // already been acted on and the later ones are not touched.
        foreach (var id in request.PreProcessors.ProcessorIds)
        {
            // An action value outside the three cases does nothing for any id and raises no error.
            switch (request.PreProcessors.Action)
            {
                case AdminBulkPreProcessorAction.Cancel:
                    // Calls this class's own Handle directly rather than sending through the
                    // mediator, so each id gets the same 404 check and command as a single
                    // request.
                    await Handle(new CancelPreProcessorRequest(id), cancellationToken);
                    break;
                case AdminBulkPreProcessorAction.Retry:
                    // Each retry loads the pre-processor again to find its last stage.
                    await Handle(new RetryPreProcessorRequest(id), cancellationToken);
                    break;
                case AdminBulkPreProcessorAction.Skip:
                    await Handle(new SkipPreProcessorRequest(id), cancellationToken);
                    break;
            }
        }
    }

    public async Task Handle(BulkActionProcessorsRequest request, CancellationToken cancellationToken)
    {
        // Same order and stop-on-error rule as the pre-processor loop.
        foreach (var id in request.Processors.ProcessorIds)
        {
            // An action value outside the three cases is ignored for every id.
            switch (request.Processors.Action)
            {
                case AdminBulkProcessorAction.Cancel:
                    await Handle(new CancelProcessorRequest(id), cancellationToken);
                    break;
                case AdminBulkProcessorAction.Retry:
                    await Handle(new RetryProcessorRequest(id), cancellationToken);
                    break;
                case AdminBulkProcessorAction.Fail:
                    await Handle(new FailProcessorRequest(id), cancellationToken);
                    break;
            }
        }
    }

    /// <summary>
    /// AnyAsync asks the database only whether the row exists, without loading it.
    /// </summary>
    private async Task preProcessorExists(Guid id, CancellationToken cancellationToken)
    {
        if (!await _read.PreProcessors.AnyAsync(y => y.Id == id, cancellationToken))
            throw new HttpResponseException(HttpStatusCode.NotFound);
    }

    /// <summary>
    /// The same existence check, over ProcessorsV2.
    /// </summary>
    private async Task processorExists(Guid id, CancellationToken cancellationToken)
    {
        if (!await _read.ProcessorsV2.AnyAsync(y => y.Id == id, cancellationToken))
            throw new HttpResponseException(HttpStatusCode.NotFound);
    }
}
