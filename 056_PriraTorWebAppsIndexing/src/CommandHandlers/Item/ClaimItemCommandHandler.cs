/*
 * Claims an item for a user. The handler returns false instead of throwing when the item is
 * already claimed and the command does not force the claim.
 */
namespace PriraTor.WebApps.Indexing.CommandHandlers.Item;

using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;
using MediatR;
using Serilog;

class ClaimItemCommandHandler : IRequestHandler<ClaimItemCommand, bool>
{
    private readonly IRepository<IDomainEvent> _repository;
    private readonly ILogger _logger = Log.ForContext<ClaimItemCommandHandler>();

    public ClaimItemCommandHandler(IRepository<IDomainEvent> repository, IUnitOfWork uow)
    {
        _repository = repository;
    }

    public async Task<bool> Handle(ClaimItemCommand message, CancellationToken ct)
    {
        // A missing item is an error, while an item that is already claimed is an ordinary false
        // result.
        var item = _repository.Get<Item>(message.Id);
        if (item == null)
        {
            throw new InvalidOperationException("Item could not be found");
        }

        if (!canClaim(message, item))
        {
            _logger.Debug("Could not lock queue item {indexingItemId}");
            return false;
        }

        // Claim runs only after canClaim passes, and the following Commit saves it. The false path
        // returns before the commit.
        item.Claim(message.UserId);
        _logger.Debug("Claimed item {itemId} for {userId}", item.Id, message.UserId);
        await _repository.UnitOfWork.Commit(ct);
        return true;
    }

    /// <summary>
    /// Force wins over any existing claim. Without it, the claim succeeds only when Claimed is
    /// null. For example, Force=false with Claimed already set gives false.
    /// </summary>
    private static bool canClaim(ClaimItemCommand message, Item item)
    {
        if (message.Force)
        {
            return true;
        }

        return item.Claimed == null;
    }
}
