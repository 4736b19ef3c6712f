/*
 * Serves a browsable tree of one indexing page, its queue types, queues and queued items, as node
 * summaries, child lists, parent chains and raw file content. Node ids are IndexingId objects
 * serialised to JSON and passed through the EncodingHelper base64 helpers. Each override decodes
 * the id and, together with whichever of QueueId or QueueTypeId the observee is fixed to, picks
 * the tree level to query. Counts and times come from the read context's ListItems links. Names
 * come from the configured pages or the file repository, and ids built here are decoded again on
 * the next call.
 */
using PriraTor.WebApps.Administration.Pages; 
using PriraTor.WebApps.Administration.Pages.Indexing; 
using PriraTor.WebApps.Administration.Pages.Monitoring; 
using PriraTor.WebApps.Bundle; 
using PriraTor.WebApps.FileManagement; 
using PriraTor.WebApps.Indexing.ReadModel; 
using PriraTor.WebApps.Indexing.ReadModel.Dtos; 
using PriraTor.WebApps.Util.Encoding;
using Microsoft.EntityFrameworkCore; 
using Newtonsoft.Json;
using Quartz.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading; 
using System.Threading.Tasks; 

namespace PriraTor.WebApps.Monitoring.Query.Indexing
{
    /// <summary>
    /// Works on an IndexingObservee whose PageId, QueueTypeId or QueueId act as the fixed root of
    /// the tree; the string id passed to each override is the path below that root.
    /// </summary>
    public class IndexingQueryService :
        BaseObserveeQueryService<IndexingObservee>
    {
        /// <summary>
        /// Read model holding queues, items and the ListItems rows that link an item to a queue;
        /// most queries here go through ListItems to reach both sides.
        /// </summary>
        private readonly IndexingReadContext _read;
        private readonly EncodingHelper _encoding;
        /// <summary>
        /// Supplies the configured pages; only those implementing IIndexingPage are used, for page
        /// and queue-type names and for the set of queue types per page.
        /// </summary>
        private readonly IPageManagementService _page;
        /// <summary>
        /// Resolves a stored file by id, giving both the display name for item summaries and the
        /// stream read in ReadFileNodeData.
        /// </summary>
        private readonly IFileStorageRepository _fileService;

        public IndexingQueryService(
            IndexingReadContext read,
            EncodingHelper encoding,
            IPageManagementService page,
            IFileStorageRepository fileService)
        {
            _read = read;
            _encoding = encoding;
            _page = page;
            _fileService = fileService;
        }

        /// <summary>
        /// Precedence is fixed: an observee bound to a queue always gets that queue's summary and
        /// its id is ignored. A queue-type observee gets the type summary for a null id, or a queue
        /// summary for an id holding QueueId without ItemId. Every other case falls to generic id
        /// handling, where ItemId is tested before QueueId and QueueId before QueueTypeId, because
        /// ids from getItemId may carry all three. A decoded id with none of the three set ends in
        /// the final exception.
        /// </summary>
        protected override async Task<INodeSummary> GetNode(IndexingObservee observee, string? id = null, CancellationToken cancellationToken = default)
        {
            // A null id addresses the observee's root node.
            var idModel = id is null ? null : deserialiseIdModel(id);

            if (observee.QueueId.HasValue)
            { 
                return await getQueueSummary(observee.QueueId, observee, cancellationToken);
            }
             
            if (observee.QueueTypeId.HasValue)
            { 
                if (idModel is null)
                {
                    return await getQueueTypeSummary(observee.QueueTypeId, cancellationToken);
                }
                // An item id under a queue-type observee skips this branch and reaches the item
                // case below.
                if (idModel.ItemId == null && idModel.QueueId != null)
                {
                    if (!Guid.TryParse(idModel.QueueId, out var queueId))
                    {
                        throw new InvalidOperationException("QueueId is not valid");
                    }
                    return await getQueueSummary(queueId, observee, cancellationToken);
                }
            }

            // Reached for a null id only when the observee is fixed to neither a queue nor a queue
            // type, so this is the page root.
            if (idModel is null)
            {
                return await getPageSummary(observee.PageId, cancellationToken);
            }
            else
            {
                if (idModel.ItemId != null)
                {
                    if (!Guid.TryParse(idModel.ItemId, out var itemId))
                    {
                        throw new InvalidOperationException("QueueId is not valid");
                    }
                    return await getItemSummary(itemId, observee, cancellationToken);
                }
                if (idModel.QueueId != null)
                {
                    if (!Guid.TryParse(idModel.QueueId, out var queueId))
                    {
                        throw new InvalidOperationException("QueueId is not valid");
                    }
                    return await getQueueSummary(queueId, observee, cancellationToken);
                }
                if (idModel.QueueTypeId != null)
                {
                    if (!Guid.TryParse(idModel.QueueTypeId, out var queueTypeId))
                    {
                        throw new InvalidOperationException("QueueTypeId is not valid");
                    }
                    return await getQueueTypeSummary(queueTypeId, cancellationToken);
                }
            }
            throw new InvalidOperationException("Observee and/or Id not valid");
        }

        /// <summary>
        /// No indexing node can be deleted; every call throws, which matches ItemNodeChild
        /// reporting CanDelete as false.
        /// </summary>
        protected override async Task<bool> DeleteNode(IndexingObservee observee, string? id = null, CancellationToken cancellationToken = default)
        {
            throw new InvalidOperationException("Observee type not valid");
        }

        /// <summary>
        /// Counts every list item whose queue type belongs to the page, whatever the queue or item
        /// status, and reports the newest Added time; Exists mirrors the page's Enabled flag rather
        /// than whether any items exist.
        /// </summary>
        private async Task<INodeSummary> getPageSummary(string? pageId, CancellationToken cancellationToken)
        {
            var page = _page.GetPages()
                .OfType<IIndexingPage>()
                .FirstOrDefault(p => p.Id == pageId);

            var typeIds = page.QueueTypes.Select(t => t.Id);

            var listItemsQuery = _read.ListItems
                .AsNoTracking()
                .Where(dto => typeIds.Any(t => dto.Queue.TypeId == t));

            // The count and the latest time are two separate database queries built on the same
            // filtered query.
            var itemCountQuery = await listItemsQuery.CountAsync(cancellationToken);

            var itemLastQuery = await listItemsQuery
                .OrderByDescending(dto => dto.Item.Added)
                .Select(i => i.Item.Added)
                .FirstOrDefaultAsync(cancellationToken);

            return new PageNodeSummary
            {
                Name = page.Name,
                Items = itemCountQuery,
                Modified = itemLastQuery,
                Exists = page.Enabled
            };
        }
         
        /// <summary>
        /// The queue type is looked up across all indexing pages, not only the observee's page, and
        /// an unconfigured id throws. Items counts all linked items of the type, while Modified
        /// only looks at items still AwaitingIndexing, taking the newest Added among them.
        /// </summary>
        private async Task<INodeSummary> getQueueTypeSummary(Guid? typeId, CancellationToken cancellationToken)
        { 
            var queueType = _page.GetPages()
                .OfType<IIndexingPage>()
                .SelectMany(page => page.QueueTypes).FirstOrDefault(t => t.Id == typeId);

            if (queueType == null)
            {
                throw new InvalidOperationException("Queue type does not exist");
            }

            var listItemQuery = _read.ListItems.Where(dto => dto.Queue.TypeId == queueType.Id);
            var itemCount = await listItemQuery.CountAsync(cancellationToken);
            var itemLast = await listItemQuery
                .Select(dto => dto.Item)
                .Where(dto => dto.Status == IndexingItemStatus.AwaitingIndexing)
                .OrderByDescending(i => i.Added)
                .Select(dto => dto.Added)
                .FirstOrDefaultAsync(cancellationToken);
            
            return new QueueTypeSummary
            {
                Name = queueType.Name,
                Id = getQueueTypeId(typeId), 
                Items = itemCount,
                Modified = itemLast,
                Exists = true
            };
        }

        /// <summary>
        /// Builds an id holding only QueueTypeId in the hyphenated "D" form; a null typeId gives an
        /// id whose fields are all null.
        /// </summary>
        private string? getQueueTypeId(Guid? typeId )
        { 
            var idModel = new IndexingId
            {
                QueueTypeId = typeId?.ToString("D")
            };
            return serialiseIdModel(idModel);
        }

        /// <summary>
        /// Loads the queue row for its name, counts all items linked to the queue and takes
        /// Modified from the oldest linked item, because the order here is ascending. Callers
        /// always pass a queue id with a value, which the Value access below relies on.
        /// </summary>
        private async Task<INodeSummary> getQueueSummary(Guid? queueId, IndexingObservee observee, CancellationToken cancellationToken)
        {
            var queue = await _read.Queues.FirstOrDefaultAsync(q => q.Id == queueId, cancellationToken);
             
            var listItemQuery = _read.ListItems.AsNoTracking().Where(q => q.QueueId == queueId!.Value);
            var itemCountQuery = await listItemQuery.CountAsync(cancellationToken);

            var itemLastQuery = await listItemQuery.Select(dto => dto.Item)
                .OrderBy(i => i.Added)
                .FirstOrDefaultAsync(cancellationToken);
 
            return new QueueSummary()
            {
                Name = queue.Name,
                Id = getQueueId(queue, observee), 
                Items = itemCountQuery,
                Modified = itemLastQuery?.Added,
                Exists = true
            };
        }

        /// <summary>
        /// An item summary has no Items count; its name comes from file storage, and its id is
        /// built by getItemId, which needs the Queue included in this query.
        /// </summary>
        private async Task<INodeSummary> getItemSummary(Guid? itemId, IndexingObservee observee, CancellationToken cancellationToken)
        {
            var dto = await _read.Items.Include(i => i.File)
                .Include(dto => dto.Queue)
                .AsNoTracking()
                .FirstOrDefaultAsync(q => q.Id == itemId, cancellationToken);

            // Only the id of the item's File is used here; the displayed name is the one the file
            // repository returns for that id.
            var file = _fileService.Get(dto!.File.Id);
             
            return new ItemSummary
            {
                Name = file!.Subject.Name,  
                Id = getItemId(dto, observee),
                Modified = dto.Added,
                Exists =  true
            };
        }

        /// <summary>
        /// The id is decoded first; a null result means the page root, so the queue types are
        /// listed. The queue test runs before the queue-type test, so an observee fixed to a queue,
        /// or an id naming a queue, lists items even if a type is also known. A decoded id that
        /// names neither gives an empty list.
        /// </summary>
        protected override async Task<IEnumerable<INodeChild>> GetNodeChildren(IndexingObservee observee, string id, CancellationToken cancellationToken = default)
        {
            var idModel = deserialiseIdModel(id);
            if (idModel is not null)
            {
                if (shouldGetQueueChildren(observee, idModel))
                {
                    return await getQueueChildren(observee, idModel, cancellationToken);
                } 
                if (shouldGetQueueTypeChildren(observee, idModel))
                {
                    return await getQueueTypeChildren(observee, idModel, cancellationToken);
                }
            }
            else
            {
                return await getPageTypeChildren(observee, cancellationToken);
            }
            return Enumerable.Empty<INodeChild>();
        }

        /// <summary>
        /// Runs one grouped query over list items in Active queues, keyed by queue type id. It then
        /// walks the page's configured types, so every configured type appears once even when it
        /// has no items.
        /// </summary>
        private async Task<IEnumerable<INodeChild>> getPageTypeChildren(IndexingObservee observee, CancellationToken cancellationToken)
        {
            var page = getPage(observee);
            var queueTypeIds = page.QueueTypes.Select(type => type.Id).ToList();

            var queueTypeCalculations = await _read.ListItems.AsNoTracking()
                .Where(dto => queueTypeIds.Any(t => t == dto.Queue.TypeId) && dto.Queue.Status == QueueStatus.Active)
                .GroupBy(dto => dto.Queue.TypeId)
                .Select(dtos => new
                {
                    id = dtos.Key,
                    count = dtos.Count(),
                    last = dtos.OrderBy(dto => dto.Item.Added)
                        .Select(dto => dto.Item.Added)
                        .FirstOrDefault()
                })
                .ToDictionaryAsync(arg => arg.id, arg => arg, cancellationToken);

            return page.QueueTypes.Select(t =>
            {
                // A type with no items in active queues has no entry here, so its Children and
                // Modified stay null.
                var tgroup = queueTypeCalculations.TryGetAndReturn(t.Id);
                return new TypeNodeChild
                {
                    Name = t.Name,
                    Id = getQueueTypeId(observee.QueueTypeId ?? t.Id),
                    Children = tgroup?.count,
                    Modified = tgroup?.last,
                    Type = getQueueType(t)
                };
            });
        }

        /// <summary>
        /// The observee's fixed type wins over the id's type. Null, not an empty list, is returned
        /// when no type can be parsed or the type is not configured. All links of non-stopped
        /// queues of the type are loaded into memory and grouped by queue there. Each queue reports
        /// its link count and the earliest Added among links that have an item.
        /// </summary>
        private async Task<IEnumerable<INodeChild>> getQueueTypeChildren(IndexingObservee observee, IndexingId idModel, CancellationToken cancellationToken)
        {
            Guid? queueTypeId = observee.QueueTypeId;
            if (!queueTypeId.HasValue && Guid.TryParse(idModel.QueueTypeId, out var parsedQueueTypeId))
            {                    
                queueTypeId = parsedQueueTypeId;
            }

            if (!queueTypeId.HasValue)
            {
                return null;
            }

            var types = _page.GetPages()
                .OfType<IIndexingPage>()
                .SelectMany(p => p.QueueTypes);

            var type = types
                .FirstOrDefault(q => q.Id == queueTypeId);

            if (type == null)
            {
                return null;
            }

            var listItemQuery = _read.ListItems
                .AsNoTracking()
                .Include(dto => dto.Queue)
                .Include(dto => dto.Item)
                .Where(dto => dto.Queue.TypeId == queueTypeId && dto.Queue.Status != QueueStatus.Stopped);

            // Materialised here, so the grouping, the queue lookup and the time selection below
            // run in memory.
            var calculations = await listItemQuery
                .ToListAsync(cancellationToken);

            return calculations.GroupBy(y => y.QueueId).Select(dtos => new
            {
                queue = calculations.Select(q => q.Queue).First(y => y.Id == dtos.Key),
                count = dtos.Count(),
                last = dtos.Where(dto => dto.Item != null)
                    .Select(dto => dto.Item)
                    .OrderBy(i => i.Added)
                    .Select(i => i.Added)
                    .FirstOrDefault()
            }).ToList().Select(arg => new QueueNodeChild()
            {
                Name = arg.queue.Name,
                Id = getQueueId(arg.queue, observee),
                Type = getQueueType(type).Replace("queueType", "queue"), 
                Children = arg.count,
                Modified = arg.last
            });
        }

        /// <summary>
        /// Queue ids carry only QueueId, so they lead GetNode, GetNodeChildren and GetParents into
        /// their queue branches.
        /// </summary>
        private string getQueueId(QueueDto queue, IndexingObservee observee)
        {
            var idModel = new IndexingId
            {
                QueueId = queue.Id.ToString("D")
            };
            return serialiseIdModel(idModel);
        }

        private bool shouldGetQueueTypeChildren(IndexingObservee observee, IndexingId id)
        {
            return observee.QueueTypeId.HasValue || id.QueueTypeId != null;
        }

        /// <summary>
        /// Tested before shouldGetQueueTypeChildren in GetNodeChildren, which gives queue-level
        /// listing priority.
        /// </summary>
        private bool shouldGetQueueChildren(IndexingObservee observee, IndexingId id)
        {
            return observee.QueueId.HasValue || id.QueueId != null;
        }

        /// <summary>
        /// Resolves the queue id as getQueueTypeChildren does and returns null when none is known.
        /// Only items AwaitingIndexing in a queue that is not Stopped are listed. The observee's
        /// included and excluded file extensions are then applied to each file name.
        /// </summary>
        private async Task<IEnumerable<INodeChild>> getQueueChildren(IndexingObservee observee, IndexingId idModel, CancellationToken cancellationToken)
        {
            Guid? queueId = observee.QueueId;
            if (!queueId.HasValue && Guid.TryParse(idModel.QueueId, out var parsedQueueId))
            {                    
                queueId = parsedQueueId;
            }

            if (!queueId.HasValue)
            {
                return null;
            } 

            // The extension filter runs in memory after ToListAsync, and the last Select is
            // deferred, so createItemNodeChild runs only when the caller enumerates the result.
            var files = (await _read.ListItems
                .Where(dto => dto.Queue.Id == queueId && dto.Queue.Status != QueueStatus.Stopped)
                .Include(dto => dto.Item)
                .ThenInclude(i => i.Queue)
                .Include(dto => dto.Item)
                .ThenInclude(i => i.File)
                .Select(dto => dto.Item)
                .AsNoTracking()
                .Where(i => i.Status == IndexingItemStatus.AwaitingIndexing)
                .ToListAsync(cancellationToken))
                .Where(i => ExclusionStrategies.IsIncluded(observee.IncludedFileExtensions, observee.ExcludedFileExtensions, i.File.Name))
                .ToList()
                .Select(dto => createItemNodeChild(dto, observee));
            return files;
        }

        /// <summary>
        /// Unlike the item summary, the child's name comes straight from the loaded File, so no
        /// storage lookup is made per item.
        /// </summary>
        private ItemNodeChild createItemNodeChild(ItemDto dto, IndexingObservee observee)
        {
            var child = new ItemNodeChild
            {
                Name = dto.File.Name,
                Id = getItemId(dto, observee),
                Modified = dto.Added
            };
            return child;
        }

        /// <summary>
        /// Always holds ItemId and adds QueueId and QueueTypeId only when the observee is not
        /// already fixed to them, so the id holds the path below the root. For example, under an
        /// observee fixed to queue type T, an item in queue Q gets ItemId and QueueId=Q, while
        /// QueueTypeId stays null. The item's Queue must be loaded whenever either field is added.
        /// </summary>
        private string getItemId(ItemDto dto, IndexingObservee observee)
        {
            var idModel = new IndexingId
            {
                ItemId = dto.Id.ToString("D")
            };
            if (!observee.QueueId.HasValue)
            {
                idModel.QueueId = dto.Queue.Id.ToString("D");
            }
            if (!observee.QueueTypeId.HasValue)
            {
                idModel.QueueTypeId = dto.Queue.TypeId.ToString("D");
            }
            return serialiseIdModel(idModel);
        }
         
        /// <summary>
        /// Without an id, the chain is built from the observee's own fixed queue or type. With an
        /// id, QueueId is tested before QueueTypeId, so an item id carrying a QueueId gets the
        /// parent chain of its queue. Otherwise the chain is empty.
        /// </summary>
        protected override async Task<IEnumerable<INodeChild>> GetParents(IndexingObservee? observee, string? id, CancellationToken cancellationToken)
        {
            var idModel = id is null ? null : deserialiseIdModel(id);
            if (idModel is null && observee is not null)
            {
                if (observee.QueueId.HasValue)
                {
                    return await getQueueParents(observee.QueueId, observee, cancellationToken);
                }
                if (observee.QueueTypeId.HasValue)
                {
                    return await getQueueTypeParents(observee.QueueTypeId, observee, cancellationToken);
                }
            }
            if (idModel is not null)
            {
                if (idModel.QueueId != null)
                {
                    if (!Guid.TryParse(idModel.QueueId, out var queueId))
                    {
                        throw new InvalidOperationException("Invalid QueueId");
                    }
                    return await getQueueParents(queueId, observee, cancellationToken);
                }
                if (idModel.QueueTypeId != null)
                {
                    if (!Guid.TryParse(idModel.QueueTypeId, out var typeId))
                    {
                        throw new InvalidOperationException("Invalid QueueId");
                    }
                    return await getQueueTypeParents(typeId, observee, cancellationToken);
                }
            }
            return Enumerable.Empty<INodeChild>();
        }

        /// <summary>
        /// When the observee is fixed to a queue type, that type is the root and nothing is above
        /// it. Otherwise the single parent is the observee's page node, with the count of all links
        /// on the page's types and their newest Added time.
        /// </summary>
        private async Task<IEnumerable<INodeChild>> getQueueTypeParents(Guid? observeeQueueTypeId, IndexingObservee observee, CancellationToken cancellationToken)
        {
            if (observee.QueueTypeId.HasValue)
            {
                return Enumerable.Empty<INodeChild>();
            }
            var page = _page.GetPages()
                .OfType<IIndexingPage>()
                .FirstOrDefault(p => p.Id == observee.PageId);

            var queuesQuery = _read.ListItems
                .AsNoTracking()
                .Where(i => page.QueueTypes.Select(type => type.Id)
                    .Contains(i.Queue.TypeId));

            var queueCount = await queuesQuery.CountAsync(cancellationToken);
            var queueLast = await queuesQuery
                .OrderByDescending(dto => dto.Item.Added)
                .Select(dto => dto.Item.Added)
                .FirstOrDefaultAsync(cancellationToken);

            return new INodeChild[]
            {
                new PageNodeChild
                {
                        Name = page.Name,
                        Children = queueCount,
                        Modified = queueLast
                }
            };
        }

        /// <summary>
        /// Parents are gathered child-first and then reversed, so the root comes first, e.g. [type,
        /// page] becomes [page, type]. The type node is added only when the observee is not fixed
        /// to a queue. It counts items AwaitingIndexing in non-stopped queues of the type and takes
        /// their newest Added time.
        /// </summary>
        private async Task<IEnumerable<INodeChild>> getQueueParents(Guid? observeeQueueId, IndexingObservee observee, CancellationToken cancellationToken)
        {            
            var parents = new List<INodeChild>();

            var queue = await _read.Queues.FirstOrDefaultAsync(q => q.Id == observeeQueueId, cancellationToken);

            if (!observee.QueueId.HasValue)
            {
                var queueType = _page.GetPages()
                    .OfType<IIndexingPage>()
                    .SelectMany(t => t.QueueTypes)
                    .FirstOrDefault(type => type.Id == queue.TypeId);

                var queuesQuery = _read.ListItems.AsNoTracking()
                    .Where(dto => dto.Queue.TypeId == queueType.Id && dto.Queue.Status != QueueStatus.Stopped && dto.Item.Status == IndexingItemStatus.AwaitingIndexing);

                var queuesChildren = await queuesQuery.CountAsync(cancellationToken);
                var queuesLast = await queuesQuery
                    .OrderByDescending(dto => dto.Item.Added)
                    .Select(dto => dto.Item.Added)
                    .FirstOrDefaultAsync(cancellationToken);

                parents.Add(new TypeNodeChild
                {
                    Id = getQueueTypeId(queueType.Id),
                    Name = queueType.Name,
                    Children = queuesChildren,
                    Modified = queuesLast,
                    Type = getQueueType(queueType)
                });
            }

            // Adds the page node unless the observee is fixed to a queue type.
            parents.AddRange(await getQueueTypeParents(queue.TypeId, observee, cancellationToken));
            parents.Reverse();
            return parents;

        }

        /// <summary>
        /// Maps the queue type class to the node type string clients see; any other type maps to
        /// null.
        /// </summary>
        private string getQueueType(IQueueType queueType)
        {
            return queueType switch
            {
                PersonalQueueType _ => "queueType-personal",
                SharedQueueType _ => "queueType-shared",
                _ => null
            };
        }

        /// <summary>
        /// Needs an id holding a parseable ItemId and throws otherwise. The item is looked up
        /// synchronously, its file is resolved through the repository and the file stream is copied
        /// into target. The stream opened here is disposed after the copy, while target is left
        /// open and not rewound.
        /// </summary>
        protected override async Task ReadFileNodeData(IndexingObservee observee, string id, Stream target, CancellationToken cancellationToken = default)
        {
            var idModel = deserialiseIdModel(id);

            if (idModel.ItemId == null)
            {
                throw new InvalidOperationException("ItemId not provided");
            }
            if (!Guid.TryParse(idModel.ItemId, out var itemId))
            {
                throw new InvalidOperationException("ItemId is not valid");
            }

            var blobId = _read.Items.Include(dto => dto.File).FirstOrDefault(i => i.Id == itemId)!.File.Id;
            var blobInfo = _fileService.Get(blobId);
             

            await using var fs = blobInfo.Subject.Open();
            await fs.CopyToAsync(target, cancellationToken);
        }

        /// <summary>
        /// Reverses serialiseIdModel: base64 text is decoded to JSON and deserialised into
        /// IndexingId; a null id returns null without touching the encoder.
        /// </summary>
        private IndexingId? deserialiseIdModel(string? id)
        {
            if (id is null)
            {
                return null;
            }
            return JsonConvert.DeserializeObject<IndexingId>(_encoding.FromBase64(id));
        }

        /// <summary>
        /// Produces the opaque node id handed to clients: the IndexingId as JSON, then
        /// base64-encoded, so fields left null still appear in the JSON.
        /// </summary>
        private string? serialiseIdModel(IndexingId id)
        {
            return _encoding.ToBase64(JsonConvert.SerializeObject(id));
        }
         
        /// <summary>
        /// Returns the first indexing page matching the observee's PageId, or null when none
        /// matches.
        /// </summary>
        private IIndexingPage getPage(IndexingObservee obs)
        { 
            var page = _page.GetPages()
                .OfType<IIndexingPage>() 
                .FirstOrDefault(p => p.Id == obs.PageId);
            return page;
        }

        /// <summary>
        /// Leaf node for a queued file: it has no child count and cannot be deleted.
        /// </summary>
        private class ItemNodeChild : INodeChild
        {
            public string Type => "item";
            public string Id { get; internal set; }
            public string Name { get; internal set; }
            public int? Children => null; 
            public DateTimeOffset? Modified { get; internal set; }
            public bool CanDelete => false;
        }

        /// <summary>
        /// The page summary's Id is null because the page root is addressed by a null id.
        /// </summary>
        private class PageNodeSummary : INodeSummary
        {
            public string Id => null;
            public string Name { get; set; }
            public int? Items { get; set; }
            public DateTimeOffset? Modified { get; set; }
            public bool Exists { get; internal set; }
        }

        /// <summary>
        /// Summary of one queue type; its Id is the encoded id built by getQueueTypeId.
        /// </summary>
        internal class QueueTypeSummary : INodeSummary
        {
            public string Id { get; internal set; }
            public string Name { get; internal set; }
            public int? Items { get; internal set; }
            public DateTimeOffset? Modified { get; internal set; }
            public bool Exists { get; internal set; }
        }
    }
}
