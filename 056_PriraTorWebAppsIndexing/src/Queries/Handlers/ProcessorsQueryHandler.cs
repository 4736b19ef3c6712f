/*
 * Answers a paged query for the processors of one queue, with optional start-time and status
 * filters. Handle takes one page from the newest-first query built by restrictQuery, and
 * buildResult runs the same restrictQuery again to count every match. The page is then mapped into
 * the private result classes below. When IncludeItems is set, the distinct items behind the page's
 * processors are returned too. Both the page and the count are separate database calls that share
 * one filter.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;
using PriraTor.WebApps.Extensions.Container;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;

namespace PriraTor.WebApps.Indexing.Queries.Handlers
{
    public class ProcessorsQueryHandler : IRequestHandler<ProcessorsQuery, ProcessorsQuery.Result>
    {
        private readonly IndexingReadContext _readModel;
        private readonly ILogger _logger = Log.ForContext<ProcessorsQueryHandler>();

        public ProcessorsQueryHandler(IndexingReadContext readModel)
        {
            _readModel = readModel;
        }

        public async Task<ProcessorsQuery.Result> Handle(ProcessorsQuery request, CancellationToken cancellationToken)
        {
            var sw = new Stopwatch();
            sw.Start();

            _logger.Debug("Querying processors");
            // Offset defaults to 0 and Limit to 100. For example, Offset 200 and Limit 50 skip the
            // 200 newest matches and fetch the next 50.
            var queues = await restrictQuery(request).Skip((int)request.Offset.GetValueOrDefault()).Take(request.Limit.GetValueOrDefault(100)).ToListAsync(cancellationToken);
            
            _logger.Verbose("Request: {@request}", request);

            var result = await buildResult(request, cancellationToken, queues);

            sw.Stop();
            _logger.Debug("Query of processors took {elapsed}", sw.Elapsed);

            return result;
        }

        /// <summary>
        /// Total counts all filtered matches, not just this page, so a caller can work out how many
        /// pages remain. Limit and Offset use the same defaults as Handle, so the reported page
        /// matches the fetched one.
        /// </summary>
        private async Task<ProcessorsQuery.Result> buildResult(ProcessorsQuery request, CancellationToken cancellationToken, List<ProcessorDto> queues)
        {
            return new ProcessorsQuery.Result
            {
                Limit = request.Limit.GetValueOrDefault(100),
                Offset = request.Offset.GetValueOrDefault(),
                Total = await restrictQuery(request).LongCountAsync(cancellationToken),
                Processors = mapQueues(queues),
                Items = request.IncludeItems ? getItems(queues) : Enumerable.Empty<IItem>(),
            };
        }

        /// <summary>
        /// Several processors can point at one item, so grouping by Id keeps one entry per item;
        /// three processors on two items give two entries. Reading item.File relies on the File
        /// include that restrictQuery adds only when IncludeItems is true, which is also the only
        /// case that calls this method.
        /// </summary>
        private IEnumerable<IItem> getItems(List<ProcessorDto> queues)
        {
            _logger.Verbose("Mapping items received by processor query");

            return queues
                   .Select(dto => dto.Item)
                   .GroupBy(dto => dto.Id)
                   .Select(group => group.FirstOrDefault())
                   .Select(item => new Item
                   {
                       Id = item.Id, 
                       Name = item.File.Name, 
                       FileId = item.File.Id,
                   });
        }

        /// <summary>
        /// The Select calls are deferred, so processors and their stages are built each time the
        /// caller enumerates the result, from the already loaded list.
        /// </summary>
        private IEnumerable<IProcessor> mapQueues(IEnumerable<ProcessorDto> queues)
        {
            return queues.Select(result => new Processor
            {
                Id = result.Id,
                Started = result.Started,
                Finished = result.Finished,
                ItemId = result.Item.Id, 
                Status = result.Status, 
                Stages = result.Stages.Select(mapStage)
            });
        }

        private IProcessorStage mapStage(ProcessorStageDto arg)
        {
            return new ProcessorStage
                   {
                       Id = arg.Id,
                       StageId = arg.StageId,
                       Started = arg.Started,
                       Finished = arg.Finished,
                       Status = arg.Status,
                   };
        }

        private IQueryable<ProcessorDto> restrictQuery(ProcessorsQuery request)
        {
            // Stages and Item are always loaded eagerly because mapQueues reads both for every
            // processor.
            IQueryable<ProcessorDto> items = _readModel.Processors
                                  .Include(dto => dto.Stages)
                                  .Include(dto => dto.Item);

            if (request.IncludeItems)
            {
                _logger.Verbose("Request includes items. Adding to EF query via include");
                // Item is named again only so ThenInclude can reach its File, which the item
                // listing needs for Name and FileId.
                items = items.Include(dto => dto.Item)
                             .ThenInclude(dto => dto.File);    
            }

            var query = items
                        .Where(p => p.Item.Queue.Id == request.QueueId);

            if (request.After.HasValue)
            {
                // Both bounds are exclusive, so a processor started exactly at After or Before is
                // left out.
                query = query.Where(dto => dto.Started > request.After);
            }

            if (request.Before.HasValue)
            {
                query = query.Where(dto => dto.Started < request.Before);
            }

            // A null or empty Status list means every status matches.
            if (request.Status != null && request.Status.Any())
            {
                query = query.Where(dto => request.Status.Contains(dto.Status));
            }

            // Sorting newest first gives Skip and Take a stable order, so higher offsets move back
            // in time.
            return query.OrderByDescending(dto => dto.Started);

        }

        private class Processor : IProcessor
        {
            public Guid Id { get; set; }
            public DateTimeOffset? Started { get; set; }
            public DateTimeOffset? Finished { get; set; }
            public Domain.Processor.ProcessorStatus Status { get; set; }
            public Guid ItemId { get; set; }
            public IEnumerable<IProcessorStage> Stages { get; set; }
        }

        private class ProcessorStage : IProcessorStage
        {
            public Guid Id { get; set; }
            public Guid StageId { get; set; }
            public DateTimeOffset? Started { get; set; }
            public DateTimeOffset? Finished { get; set; }
            public Domain.Processor.StageStatus Status { get; set; }
        }

        /// <summary>
        /// getItems leaves Queue unset, so it is null in returned items.
        /// </summary>
        private class Item : IItem
        {
            public Guid Id { get; set; }
            public IQueue Queue { get; set; }
            public Guid FileId { get; set; }
            public string Name { get; set; }
        }
    }
}
