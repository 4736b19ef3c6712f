/*
 * Creates an item from a file in a queue that is open and attaches any notes sent with the
 * request. It then saves the item under the request's correlation id. The queue is loaded only to
 * check its State; the item itself is built by Item.Create.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Queue;
using MediatR;
using Serilog;

public class CreateItemCommandHandler : IRequestHandler<CreateItemCommand, Guid>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<CreateItemCommandHandler>();

    public CreateItemCommandHandler(IRepository<IDomainEvent> repository)
    {
        _repository = repository;
    }

    public async Task<Guid> Handle(CreateItemCommand request, CancellationToken cancellationToken)
    {
        _logger.Debug("Creating item from provided file");

        // Only a queue in the Open state accepts items. Any other state stops the handler before
        // an item is created.
        if (_repository.Get<Queue>(request.QueueId).State != State.Open)
        {
            throw new InvalidOperationException("Cannot add item to queue that is not currently open");
        }

        var item = Domain.Item.Item.Create(request.QueueId, request.FileId, request.UserId,
            request.FileName, request.Size);

        // Notes are optional, and a null list skips this loop. Every note added here is attributed
        // to the requesting user rather than to a per-note author.
        if (request.Notes != null)
        {
            foreach (var note in request.Notes)
            {
                item.AddNote(note.Content, request.UserId, note.IsSticky);
            }
        }

        _logger.Debug("ItemId: {itemId}", item.Id);
        _logger.Verbose("Item: {@item}", item);

        // Add must come before Commit so the new item is part of the saved unit of work. The
        // request's correlation id goes with the commit.
        _repository.Add(item);
        await _repository.UnitOfWork.Commit(cancellationToken, request.CorrelationId);

        return item.Id;
    }
}
