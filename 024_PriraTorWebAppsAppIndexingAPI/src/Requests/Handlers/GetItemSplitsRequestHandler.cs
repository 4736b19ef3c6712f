/*
 * Answers a request for an item's split tree: starting from any item in a parent/child hierarchy,
 * it climbs parent links to the root, then builds a nested model of the root and all its
 * descendants. Each node carries its file name, queue and status, which the shared static mapper
 * converts to the API status type. Null is returned when the item is not found, has neither parent
 * nor children, or its root cannot be loaded.
 */
using AutoMapper;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.ReadModel;
using ItemStatus = PriraTor.WebApps.App.Indexing.API.Models.ItemStatus;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetItemSplitsRequestHandler : IRequestHandler<GetItemSplitsRequest, ItemSplitModel>
{
    private readonly IndexingReadContext _readContext;

    /// <summary>
    /// Built once and shared by every handler instance, so the profiles are configured a single
    /// time.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(cfg =>
        {
            cfg.AddProfile<Metadata.Serialization.Mapping.MetadataProfile>();
            cfg.AddProfile<ThumbnailProfile>();
            cfg.AddProfile<IndexingListProfile>();
        });

        return config.CreateMapper();
    }

    public GetItemSplitsRequestHandler(IndexingReadContext readContext)
    {
        _readContext = readContext;
    }

    public async Task<ItemSplitModel> Handle(GetItemSplitsRequest request, CancellationToken cancellationToken)
    {
        var item = await _readContext.Items.Where(y => y.Id == request.ItemId).FirstOrDefaultAsync();

        if (item == null)
            return null;

        var children = await _readContext.Items.Where(y => y.ParentItemId == item.Id).ToListAsync();

        // An item that is neither a child nor a parent has no splits.
        if (item.ParentItemId == null && children.Any() == false)
            return null;

        Guid? firstItemId = item.ParentItemId;
        Guid? nextItemId;
        if (item.ParentItemId == null)
            firstItemId = item.Id;
        else
        {
            // Climbs one level per query: for C with parent B whose parent is A, it starts at B,
            // reads A, then reads null and stops with firstItemId set to A.
            do
            {
                nextItemId = await _readContext.Items.Where(y => y.Id == firstItemId).AsNoTracking()
                                                     .Select(y => y.ParentItemId).FirstOrDefaultAsync();
                // Skipping the assignment keeps the last non-null parent, and the while check then
                // ends the loop.
                if (nextItemId == null) continue;
                firstItemId = nextItemId;
            } while (nextItemId != null);
        }

        var currentItem = await _readContext.Items.Include(dto => dto.File).Where(y => y.Id == firstItemId).AsNoTracking()
                                            .FirstOrDefaultAsync();
        if (currentItem == null)
            return null;

        var response = new ItemSplitModel
        {
            ItemId = currentItem.Id,
            ItemName = currentItem.File.Name,
            QueueId = currentItem.QueueId,
            Status = Mapper.Map<ItemStatus>(currentItem.Status),
        };

        // Building from the root returns the whole tree even when the request names a leaf.
        response.Children = await crawlItems(response.ItemId);
        
        return response;
    }        
    
    /// <summary>
    /// Depth-first, with one query per node; an item with no children gets an empty list.
    /// </summary>
    private async Task<List<ItemSplitModel>> crawlItems(Guid ItemId)
    {
        var itemsList = await _readContext.Items
            .Include(dto => dto.File)
            .Where(y => y.ParentItemId == ItemId)
            .AsNoTracking()
            .ToListAsync();

        var response = new List<ItemSplitModel>();

        foreach (var item in itemsList)
        {
            var childModel = new ItemSplitModel
            {
                ItemId = item.Id,
                ItemName = item.File.Name,
                QueueId = item.QueueId,
                Status = Mapper.Map<ItemStatus>(item.Status),
            };

            childModel.Children = await crawlItems(item.Id);

            response.Add(childModel);
        }

        return response;
    }
}
