/*
 * Splits one stored item into new items, one per target file, each created through SplitFrom with
 * the source's id and queue. Each new item is enqueued and added to the event repository, and all
 * of them are committed once at the end. It returns the new ids.
 */
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Item;

namespace PriraTor.WebApps.Indexing.CommandHandlers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using Common.Infrastructure.EventStore;

    using Common.Domain;

    using MassTransit;

    using MediatR;

    using Newtonsoft.Json;

    public class SplitItemCommandHandler : IRequestHandler<SplitItemCommand, Guid[]>
    {
        private readonly IRepository<IDomainEvent> _repository;

        public SplitItemCommandHandler(IRepository<IDomainEvent> repository)
        {
            _repository = repository;
        }

        public async Task<Guid[]> Handle(SplitItemCommand request, CancellationToken cancellationToken)
        {
            // Get the source item
            var source = _repository.Get<Domain.Item.Item>(request.SourceId);

            // Only the Locked status is rejected here; items in any other status can be split.
            if (source.Status == ItemStatus.Locked)
            {
                throw new InvalidOperationException("Source item is not in a valid state");
            }

            var created = new List<Guid>();
            
            // Split source into N new items and add them to event store
            foreach (var target in request.TargetFiles)
            {
                var item = Domain.Item.Item.SplitFrom(source.Id, source.QueueId, target, request.User);
                // Enqueue runs before Add, so the item is registered with the repository already
                // in its enqueued state.
                item.Enqueue();
                created.Add(item.Id);
                _repository.Add(item);
            }
            
            // This is the only commit, and it runs after the loop, so no target is committed
            // before all have been added. It still runs when TargetFiles is empty.
            await _repository.UnitOfWork.Commit(cancellationToken);

            // The ids come back in the same order as TargetFiles. For example, three target files
            // give a three-element array.
            return created.ToArray();
        }
    }
}
