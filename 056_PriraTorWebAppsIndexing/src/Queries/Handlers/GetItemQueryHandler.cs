/*
 * Answers an item lookup sent through MediatR by reading the matching item from the read-model
 * context and copying its id, its file's id and name, and its queue's id, type and name into
 * private IItem and IQueue implementations. Returns null when no item has the requested id.
 */
using MediatR;
using Microsoft.EntityFrameworkCore;

using PriraTor.WebApps.Indexing.ReadModel;

namespace PriraTor.WebApps.Indexing.Queries.Handlers;

public class GetItemQueryHandler : IRequestHandler<ItemQuery, IItem>
{
    private readonly IndexingReadContext _context;

    public GetItemQueryHandler(IndexingReadContext context)
    {
        _context = context;
    }

    public async Task<IItem> Handle(ItemQuery request, CancellationToken cancellationToken)
    {
        // Projects to an anonymous shape so that only these columns are read; the id filter is
        // applied afterwards by FirstOrDefaultAsync on that shape.
        var query = _context.Items
            .Include(dto => dto.File)
            .Select(dto => new
            {
                itemId = dto.Id,
                fileId = dto.File.Id,
                queue = new { id = dto.Queue.Id, typeId = dto.Queue.TypeId, name = dto.Queue.Name },
                name = dto.File.Name
            });

        var item = await query.FirstOrDefaultAsync(dto => dto.itemId == request.ItemId, cancellationToken);

        return item == null ? null : new Item
        {
            Queue = new Queue { Id = item.queue.id, TypeId = item.queue.typeId, Name = item.queue.name },
            Id = item.itemId,
            FileId = item.fileId,
            Name = item.name
        };
    }

    private class Queue : IQueue
    {
        public Guid Id { get; set; }
        public Guid TypeId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Status and Items have no setter and are never filled here, so callers always see their
        /// default values.
        /// </summary>
        public ReadModel.Enums.QueueStatus Status { get; }
        public long Items { get; }
    }

    private class Item : IItem
    {
        public Guid Id { get; set; }
        public IQueue Queue { get; set; }
        public Guid FileId { get; set; }
        public string Name { get; set; }
    }
}
