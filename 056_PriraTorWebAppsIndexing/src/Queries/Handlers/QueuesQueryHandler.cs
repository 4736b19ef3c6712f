/*
 * Answers a queue listing request from the indexing read model and returns one summary per
 * matching queue. Handle picks a simple path, which reads queue rows only and leaves counts at
 * zero and dates null, or an advanced path when counts or dates are requested. The advanced path
 * loads enqueued items with their queues and groups them per queue in memory, then adds matching
 * queues that have no enqueued items. Both paths apply the same id, type and status filters, and
 * without a status filter closed queues are left out.
 */
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using MediatR;
using Serilog;
using System.Diagnostics;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Indexing.ReadModel.Enums;

namespace PriraTor.WebApps.Indexing.Queries.Handlers
{
    internal class QueuesQueryHandler : IRequestHandler<QueuesQuery, QueuesQueryResult>
    {
        private readonly IndexingReadContext _read;
        private readonly ILogger _logger = Log.ForContext<QueuesQueryHandler>();

        public QueuesQueryHandler(IndexingReadContext read)
        {
            _read = read;
        }

        public async Task<QueuesQueryResult> Handle(QueuesQuery request, CancellationToken cancellationToken)
        {
            _logger.Debug($"Querying queues");
            _logger.Verbose("Query: {@request}", request);

            // Either flag needs item data, so one of them is enough to take the advanced path.
            if (request.CalculateCounts || request.CalculateDates)
            {
                return await handleAdvancedQuery(request, cancellationToken);
            }
            else
            {
                return await handleSimpleQuery(request, cancellationToken);
            }
        }

        private async Task<QueuesQueryResult> handleSimpleQuery(QueuesQuery request, CancellationToken cancellationToken)
        {
            _logger.Debug($"Querying queues simple mode");
            var watch = new Stopwatch();
            watch.Start();

            // CalculateCounts is false on this path, so buildQuery adds no Include of items and
            // only queue rows are read.
            var query = buildQuery(request);
            var queryResults = await query.ToListAsync(cancellationToken);

            // Limit comes from a second database query that counts the same filtered queues, and
            // Offset is always zero, so the pair describes the whole unpaged result.
            var results = new QueuesQueryResult
            {
                Offset = 0,
                Limit = await query.CountAsync(cancellationToken),
                Queues = queryResults
                .Select(r => new QueueSummary
                {
                    Id = r.Id,
                    Name = r.Name,
                    TypeId = r.TypeId,
                    Count = 0,
                    Status = r.Status,
                    Oldest = null,
                    Newest = null
                })
                .Cast<IQueueSummary>()
                .ToList()
            };

            watch.Stop();
            _logger.Debug($"Queue query successful. Took {{timespan}}", watch.Elapsed);
            return results;
        }

        private async Task<QueuesQueryResult> handleAdvancedQuery(QueuesQuery request, CancellationToken cancellationToken)
        {
            _logger.Debug($"Querying queues advanced mode");
            var watch = new Stopwatch();
            watch.Start();

            // Only items in Enqueued status are read, so a queue whose items are all in other
            // states ends up among the appended empty queues.
            var queryCount = buildCountQuery(request);
            var queryDetail = await queryCount.ToListAsync(cancellationToken);

            // Grouping, counting and ordering run in memory on the loaded list.
            // DateTimeOffset.MinValue marks a date that was not requested and is turned into null
            // below. For example, if queue A has items added at 10:00 and 12:00 and only
            // CalculateDates is set, A gets Count 0, Oldest 10:00 and Newest 12:00.
            var resultValues = queryDetail
                .GroupBy(dto => dto.QueueId)
                .Select(dto => new
                {
                    dto,
                    QueueId = dto.FirstOrDefault()?.QueueId,
                    Count = request.CalculateCounts ? dto.Count() : 0,
                    Oldest = request.CalculateDates ? dto.Select(i => i.Added).OrderBy(o => o).FirstOrDefault() : DateTimeOffset.MinValue,
                    Newest = request.CalculateDates ? dto.Select(i => i.Added).OrderByDescending(o => o).FirstOrDefault() : DateTimeOffset.MinValue
                })
                .ToList();


            // Queue details are taken from the first item of each group, and a group from GroupBy
            // is never empty. If that item's Queue is null, the summary falls back to Guid.Empty,
            // a null name and Closed.
            var result = new QueuesQueryResult
            {
                Offset = 0,
                Queues = resultValues
                .Select(r => new QueueSummary
                {
                    Id = r.dto?.FirstOrDefault()?.Queue?.Id ?? Guid.Empty,
                    Name = r.dto?.FirstOrDefault()?.Queue?.Name,
                    TypeId = r.dto?.FirstOrDefault()?.Queue?.TypeId ?? Guid.Empty,
                    Count = r.Count,
                    Status = r.dto?.FirstOrDefault()?.Queue?.Status ?? QueueStatus.Closed,
                    Oldest = r.Oldest != DateTimeOffset.MinValue ? r.Oldest : null,
                    Newest = r.Newest != DateTimeOffset.MinValue ? r.Newest : null
                })
                .Cast<IQueueSummary>()
                .ToList()
            };

            // Append any queues that meet the query requirements but don't have any items
            var queuesToAppend = await buildQuery(request, true).ToListAsync(cancellationToken);

            // Matching queues with no enqueued items are added after the counted ones, with zero
            // count and null dates. The id check keeps a queue that was already counted from
            // appearing twice.
            foreach (var queue in queuesToAppend.Where(y => !resultValues.Any(r => r.QueueId == y.Id)).ToList())
            {
                result.Queues.Add(new QueueSummary
                {
                    Id = queue.Id,
                    Name = queue.Name,
                    TypeId = queue.TypeId,
                    Count = 0,
                    Status = queue.Status,
                    Oldest = null,
                    Newest = null
                });
            }

            // Limit is the number of summaries returned, which is the counted queues plus the
            // appended ones.
            result.Limit = result.Queues.Count;

            watch.Stop();
            _logger.Debug($"Queue query successful. Took {{timespan}}", watch.Elapsed);
            return result;
        }

        /// <summary>
        /// Builds the item query for the advanced path, with queue filters that mirror buildQuery
        /// so that both result sets cover the same queues.
        /// </summary>
        private IQueryable<ItemDto> buildCountQuery(QueuesQuery request)
        {
            var result = _read.Items.Include(dto => dto.Queue).AsQueryable();

            result = result.Where(y => y.Status == Status.Enqueued);

            if (request.Ids != null && request.Ids.Any())
            {
                result = result.Where(dto => request.Ids.Contains(dto.QueueId));
            }

            if (request.Types != null && request.Types.Any())
            {
                result = result.Where(dto => request.Types.Contains(dto.Queue.TypeId));
            }

            if (request.Status != null && request.Status.Any())
            {
                result = result.Where(dto => request.Status.Contains(dto.Queue.Status));
            }
            else
            {
                result = result.Where(dto => dto.Queue.Status != QueueStatus.Closed);
            }
            return result;
        }

        /// <summary>
        /// When ignoreCount is set, items are not eagerly loaded even if counts were requested,
        /// which suits the appended empty queues. A non-empty status filter can include closed
        /// queues, and an empty or null one excludes them.
        /// </summary>
        private IQueryable<QueueDto> buildQuery(QueuesQuery request, bool ignoreCount = false)
        {
            var result = _read.Queues.AsQueryable();

            if (request.CalculateCounts && !ignoreCount)
            {
                result = result.Include(dto => dto.Items);
            }

            if (request.Ids != null && request.Ids.Any())
            {
                result = result.Where(dto => request.Ids.Contains(dto.Id));
            }

            if (request.Types != null && request.Types.Any())
            {
                result = result.Where(dto => request.Types.Contains(dto.TypeId));
            }

            if (request.Status != null && request.Status.Any())
            {
                result = result.Where(dto => request.Status.Contains(dto.Status));
            }
            else 
            {
                result = result.Where(dto => dto.Status != QueueStatus.Closed);
            }
            

            return result;
        }

        /// <summary>
        /// Mutable implementation of IQueueSummary that this handler uses to build its results.
        /// </summary>
        private class QueueSummary : IQueueSummary
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
            public Guid TypeId { get; set; }
            public long Count { get; set; }
            public QueueStatus Status { get; set; }
            public DateTimeOffset? Oldest { get; set; }
            public DateTimeOffset? Newest { get; set; }
        }
    }
}
