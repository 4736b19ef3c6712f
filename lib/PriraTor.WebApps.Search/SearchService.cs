using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Indexing.ReadModel;

namespace PriraTor.WebApps.Search
{
    /// <summary>
    /// Finds indexing items by a search term: a LIKE match (term as a parameter) over the items'
    /// metadata field values and file names in the indexing read model, limited to given queues.
    /// The read model is the index; the index jobs note which items changed (queued by item
    /// events) and when the read model was last gone through, for the status page.
    /// </summary>
    public class SearchService
    {
        private readonly IServiceScopeFactory _scopeFactory;
        private readonly ConcurrentDictionary<Guid, byte> _queued = new ConcurrentDictionary<Guid, byte>();
        private readonly object _statusLock = new object();
        private SearchServiceStatus _status = new SearchServiceStatus();

        public SearchService(IServiceScopeFactory scopeFactory)
        {
            _scopeFactory = scopeFactory;
        }

        /// <summary>
        /// Notes an item whose fields may have changed; the next IndexQueuedItems takes it.
        /// </summary>
        public void QueueItem(Guid itemId, object cause)
        {
            _queued[itemId] = 0;
        }

        /// <summary>
        /// Takes one item now, whether it was queued or not.
        /// </summary>
        public async Task ProcessItem(Guid itemId)
        {
            _queued.TryRemove(itemId, out _);
            await indexItems(context => context.Items.Where(i => i.Id == itemId), false);
        }

        public async Task IndexAllItems()
        {
            _queued.Clear();
            await indexItems(context => context.Items, true);
        }

        public async Task IndexQueuedItems()
        {
            var ids = _queued.Keys.ToList();
            if (!ids.Any())
                return;

            foreach (var id in ids)
                _queued.TryRemove(id, out _);

            await indexItems(context => context.Items.Where(i => ids.Contains(i.Id)), false);
        }

        public Task<SearchServiceStatus> GetStatus()
        {
            lock (_statusLock)
            {
                return Task.FromResult(new SearchServiceStatus
                {
                    IsIndexing = _status.IsIndexing,
                    IndexedItems = _status.IndexedItems,
                    QueuedItems = _queued.Count,
                    LastFullIndex = _status.LastFullIndex,
                    LastIndexed = _status.LastIndexed,
                    LastError = _status.LastError
                });
            }
        }

        /// <summary>
        /// Items in the given queues with a metadata field value or file name containing the term,
        /// newest first.
        /// </summary>
        public async Task<List<SearchHit>> ExecuteSearch(string term, IEnumerable<Guid> queueIds)
        {
            var queues = (queueIds ?? Enumerable.Empty<Guid>()).Distinct().ToList();
            if (string.IsNullOrWhiteSpace(term) || !queues.Any())
                return new List<SearchHit>();

            var pattern = "%" + escapeLike(term.Trim()) + "%";

            using (var scope = _scopeFactory.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<IndexingReadContext>();
                var ids = await context.Items.AsNoTracking()
                    .Where(i => queues.Contains(i.QueueId))
                    .Where(i => EF.Functions.Like(i.File.Name, pattern, "\\")
                                || i.MetadataValues.Any(m => EF.Functions.Like(m.FieldValue, pattern, "\\")))
                    .OrderByDescending(i => i.Added)
                    .Select(i => i.Id)
                    .ToListAsync();

                return ids.Select(id => new SearchHit { ItemId = id.ToString() }).ToList();
            }
        }

        private static string escapeLike(string term) =>
            term.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");

        private async Task indexItems(Func<IndexingReadContext, IQueryable<Indexing.ReadModel.Dtos.ItemDto>> items, bool full)
        {
            lock (_statusLock)
                _status.IsIndexing = true;

            try
            {
                int count;
                using (var scope = _scopeFactory.CreateScope())
                {
                    var context = scope.ServiceProvider.GetRequiredService<IndexingReadContext>();
                    count = await items(context).AsNoTracking().CountAsync();
                }

                lock (_statusLock)
                {
                    var now = DateTimeOffset.UtcNow;
                    _status.LastIndexed = now;
                    _status.LastError = null;
                    if (full)
                    {
                        _status.LastFullIndex = now;
                        _status.IndexedItems = count;
                    }
                }
            }
            catch (Exception ex)
            {
                lock (_statusLock)
                    _status.LastError = ex.Message;
                throw;
            }
            finally
            {
                lock (_statusLock)
                    _status.IsIndexing = false;
            }
        }

        public class SearchHit
        {
            public string ItemId { get; set; }
        }

        public class SearchServiceStatus
        {
            public bool IsIndexing { get; set; }
            public int IndexedItems { get; set; }
            public int QueuedItems { get; set; }
            public DateTimeOffset? LastFullIndex { get; set; }
            public DateTimeOffset? LastIndexed { get; set; }
            public string LastError { get; set; }
        }
    }
}
