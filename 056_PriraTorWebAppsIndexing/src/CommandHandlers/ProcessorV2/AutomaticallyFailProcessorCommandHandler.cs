/*
 * Fails a ProcessorV2 automatically, but only when the action named in the command is configured
 * with AutomaticallyFault. The action is checked before the processor is loaded, so a command for
 * an action without that flag returns without reading or changing any processor.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2;
using PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;
using PriraTor.WebApps.Indexing.Services;
using MediatR;
using IDomainEvent = PriraTor.WebApps.Common.Domain.IDomainEvent;

namespace PriraTor.WebApps.Indexing.CommandHandlers.ProcessorV2;

public class AutomaticallyFailProcessorCommandHandler : IRequestHandler<AutomaticallyFailProcessorCommand>
{
    private readonly IActionLocator _actionLocator;
    private readonly IRepository<IDomainEvent> _repository;

    public AutomaticallyFailProcessorCommandHandler(IActionLocator actionLocator, IRepository<IDomainEvent> repository)
    {
        _actionLocator = actionLocator;
        _repository = repository;
    }

    public async Task Handle(AutomaticallyFailProcessorCommand request, CancellationToken cancellationToken)
    {
        var action = _actionLocator.For(request.ActionId);
        
        // An unknown action Id throws instead of being treated like an action without the flag.
        if (action == null)
            throw new InvalidOperationException($"Failed to find action {request.ActionId}");

        if (!action.AutomaticallyFault)
            return;

        var processor = _repository.Get<Domain.Aggregates.ProcessorV2.ProcessorV2>(request.ProcessorId);
        if (processor == null)
            throw new InvalidOperationException($"Processor {request.ProcessorId} could not be found");

        // A processor that exists but reports CanFault false throws, so Fail is only reached on a
        // faultable processor, and a commit follows each Fail.
        if (!processor.CanFault)
            throw new InvalidOperationException($"Processor {processor.Id} not in a faultable state");
        
        processor.Fail();

        await _repository.UnitOfWork.Commit(cancellationToken);
    }
}
