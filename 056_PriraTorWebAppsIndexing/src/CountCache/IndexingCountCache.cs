/*
 * Keeps in-memory counts of open items per queue, grouped by page and queue type, so totals can be
 * read without a database query each time. The first request for a page loads its counts from the
 * read database: non-closed queues of the page's queue types, counting items that are Enqueued or
 * Dequeued. The page entry goes into a MemoryCache keyed by page id, and each queue's tally goes
 * into a dictionary keyed by queue id; both hold the same QueueCount objects. Add then steps a
 * loaded queue's tally up or down per event, and the purge methods drop a page and its queues so
 * the next read reloads them.
 */
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Repository;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.CountCache.Models;
using PriraTor.WebApps.Indexing.Domain.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Indexing.ReadModel.Models;
using PriraTor.WebApps.Indexing.ReadModel.Models.Query;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.SDK.Core.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Serilog.Context;
using System.Collections.Concurrent;

namespace PriraTor.WebApps.Indexing.CountCache
{
    public class IndexingCountCache : IIndexingCountCache
    {
        /// <summary>
        /// Not readonly because Add disposes the cache and replaces it when an item's queue cannot
        /// be resolved.
        /// </summary>
        private MemoryCache _cache = new(new MemoryCacheOptions());
        /// <summary>
        /// Page entries reference these same QueueCount instances, so a change made by Add shows up
        /// in both places.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, QueueCount> _queues = new();

        /// <summary>
        /// The single permit serializes loading, clearing and purging; queue reads and Add's
        /// increments do not take it.
        /// </summary>
        private readonly SemaphoreSlim _lock = new(1);
        private readonly IndexingReadContext _readContext;
        private readonly IPageManagementService _pageManagementService;
        private readonly IRepository<IDomainEvent> _repository;
        private readonly ILogger<IndexingCountCache> _logger;

        public IndexingCountCache(IndexingReadContext readContext, IPageManagementService pageManagementService, ILogger<IndexingCountCache> logger, IRepository<IDomainEvent> repository)
        {
            _readContext = readContext;
            _pageManagementService = pageManagementService;
            _logger = logger;
            _repository = repository;
        }

        /// <summary>
        /// Only queues already loaded through some page are summed, and unknown ids add nothing.
        /// With A=3 and B=2 cached, the ids [A, B, C] give 5.
        /// </summary>
        public async Task<int> CountForQueues(List<Guid> queueIds)
        {
            return _queues.Values.Where(y => queueIds.Contains(y.QueueId)).Sum(y => y.Count);
        }

        /// <summary>
        /// Returns 0 when the queue has not been loaded by any page.
        /// </summary>
        public int CountForQueue(Guid queueId)
        {
            return _queues.Values.Where(y => y.QueueId == queueId)?.FirstOrDefault()?.Count ?? 0;
        }

        public async Task<int> CountForPage(string pageId)
        {
            // The cache is checked without the lock, so two callers can both miss and queue up on
            // the lock; populateForPage checks the cache again after its query.
            if (_cache.TryGetValue(pageId, out PageCount pageCountCache))
            {
                return pageCountCache.Count;
            }

            try
            {
                await _lock.WaitAsync();

                // A null result means the page could not be found; it is reported as 0 and nothing
                // is cached.
                var queueCountInfo = await populateForPage(pageId);

                return queueCountInfo?.Count ?? 0;
            }
            finally
            {
                _lock.Release();
            }
        }

        /// <summary>
        /// Only the sign of countChange matters. Any positive value increments once, any negative
        /// value decrements once, and zero changes nothing.
        /// </summary>
        public async Task Add(Guid id, int countChange, Guid? queueId = null)
        {
            if (queueId == null)
            {
                queueId = await getQueueId(id);
            }

            // If the queue cannot be found, every page entry and queue tally is dropped, so the
            // next CountForPage rebuilds its counts from the database.
            if (queueId is null)
            {
                _logger.LogError("Unable to get queue for event with item id {0}. Clearing cache", id);

                try
                {
                    await _lock.WaitAsync();

                    _cache.Dispose();
                    _cache = new MemoryCache(new MemoryCacheOptions());
                    _queues.Clear();
                }
                finally
                {
                    _lock.Release();
                }
                return;
            }

            // Events for queues that no page has loaded are ignored; their count is read fresh
            // whenever a page loads them.
            if (!_queues.TryGetValue(queueId.Value, out var queueCount))
            {
                _logger.LogInformation("Queue has not been cached for item id {0}. QueueId: {1}", id, queueId);
                return;
            }

            if (countChange > 0)
            {
                queueCount.IncrementQueueCount();
            } else if (countChange < 0)
            {
                queueCount.DecrementQueueCount();
            }
        }

        private async Task<Guid?> getQueueId(Guid itemId)
        {
            // Returns null when the item is missing or has no queue, and logs an error in both
            // cases.
            var item = _repository.GetNoTracking<Item>(itemId);

            if (item?.QueueId == null)
            {
                _logger.LogError("An error occurred while updating queue count. Unable to find domain item");
            }

            return item?.QueueId;
        }

        private async Task<PageCount> populateForPage(string pageId)
        {
            var page = _pageManagementService.GetPage<IIndexingPage>(pageId);

            if (page == null)
            {
                return null;
            }

            var queueTypes = page.QueueTypes.Select(y => y.Id).ToList();
            var countInfo = await _readContext.Queues.AsNoTracking()
                .Where(q => q.Status != QueueStatus.Closed && queueTypes.Contains(q.TypeId))
                .Select(y => new QueueCountInfo(
                    y.Id,
                    y.TypeId,
                    y.Items.Count(i => i.Status == Status.Enqueued || i.Status == Status.Dequeued)
                )).ToListAsync();

            // Another caller may have cached the page while this one waited on the lock. In that
            // case the fresh counts are merged into that entry instead of replacing it.
            if (_cache.TryGetValue(pageId, out PageCount pageCountCache))
            {
                mapCount(countInfo, pageCountCache);

                return pageCountCache;
            }

            var page1 = new PageCount
            {
                PageId = pageId
            };

            mapCount(countInfo, page1);

            _cache.Set(pageId, page1);

            return page1;
        }

        private void mapCount(IEnumerable<QueueCountInfo> countInfo, PageCount pageCountCache)
        {
            // Groups the queue rows by queue type and builds a QueueTypeCount for each group.
            // Queues that already have a tally keep the same object, and new queues are registered
            // in _queues.
            var groupedResult = countInfo.GroupBy(y => y.QueueTypeId);

            foreach (var queueType in groupedResult)
            {
                var queueTypeCount = new QueueTypeCount
                {
                    QueueTypeId = queueType.Key
                };

                foreach (var queue in queueType)
                {
                    // A queue already tracked gets the database value written over its tally, and
                    // the same instance goes into queueTypeCount.
                    if (_queues.TryGetValue(queue.QueueId, out var queueCount))
                    {
                        queueCount.Count = queue.QueueCount;
                        queueTypeCount.QueueCounts.Add(queueCount);
                    }
                    else
                    {
                        var queueCount1 = new QueueCount
                        {
                            QueueId = queue.QueueId,
                            Count = queue.QueueCount
                        };

                        queueTypeCount.QueueCounts.Add(queueCount1);
                        _queues.TryAdd(queue.QueueId, queueCount1);
                    }
                }

                // A queue type the page already lists keeps its existing entry, and the newly
                // built QueueTypeCount is discarded; tallies of already-known queues were still
                // overwritten in place above.
                var existingQueueTypeCount = pageCountCache.QueueTypeCounts.FirstOrDefault(y => y.QueueTypeId == queueType.Key);

                if (existingQueueTypeCount == null)
                {
                    pageCountCache.QueueTypeCounts.Add(queueTypeCount);
                }
            }
        }

        public async Task PurgePage(string pageId)
        {
            // Does nothing when the page is not cached. Only queues listed under the page's queue
            // types are removed from _queues.
            if (_cache.TryGetValue(pageId, out PageCount page))
            {
                try
                {
                    await _lock.WaitAsync();

                    // ToList takes a snapshot of the queue ids before the dictionary is changed.
                    foreach (var queue in page.QueueTypeCounts.SelectMany(y => y.QueueCounts).Select(y => y.QueueId).ToList())
                    {
                        _queues.Remove(queue, out _);
                    }
                    _cache.Remove(pageId);
                    _logger.LogInformation("Purged count cache for {0}", pageId);
                }
                finally
                {
                    _lock.Release();
                }
            }
        }

        public async Task PurgeQueueTypeId(Guid queueTypeId)
        {
            // Only the first indexing page listing this queue type is purged.
            var indexingPage = _pageManagementService.GetPages().OfType<IIndexingPage>().Where(y => y.QueueTypes.Any(q => q.Id == queueTypeId)).FirstOrDefault();

            if (indexingPage != null)
            {
                await PurgePage(indexingPage.Id);
            }
        }

        public async Task PurgeQueueId(Guid queueId)
        {
            // FirstOrDefaultAsync yields Guid.Empty for an unknown queue, and that value is passed
            // on as the queue type id.
            var queueTypeId = await _readContext.Queues.AsNoTracking().Where(y => y.Id == queueId).Select(y => y.TypeId).FirstOrDefaultAsync();
            await PurgeQueueTypeId(queueTypeId);
        }
    }
}
