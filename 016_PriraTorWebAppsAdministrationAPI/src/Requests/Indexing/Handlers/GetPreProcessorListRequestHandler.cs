/*
 * Answers a pre-processor list request with a read-only EF Core query over pre-processors. The
 * query loads each item's file and queue, plus the stages with their transactions and stage
 * definitions. It is narrowed by status and page filters, counted in full, and then one page is
 * fetched, newest first. Rows are mapped through a static AutoMapper configuration into view
 * items. Each stage then takes its display order and name from the indexing page whose queue types
 * include the item's queue type. The response carries the total count and the page of items.
 */
using System;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using MediatR;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Indexing.Handlers
{
    public class GetPreProcessorListRequestHandler : IRequestHandler<GetPreProcessorListRequest, GetPreProcessorListResponse>
    {
        private readonly IndexingReadContext _readModel;
        private readonly IPageManagementService _pageManagement;

        /// <summary>
        /// Built once per type and shared by all handler instances. PreProcessorItem.Name comes
        /// from the item's file name and ProcessorItem.QueueId from its queue, while CanRetry on
        /// jobs is left unmapped.
        /// </summary>
        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();
            cfg.CreateMap<IPreProcessorStage, PreProcessingItemStage>();
            cfg.CreateMap<PreProcessorStageDto, PreProcessingItemStage>();
            cfg.CreateMap<PreProcessorDto, PreProcessorItem>()
                .ForMember(processor => processor.Name, expression => { expression.MapFrom(dto => dto.Item.File.Name); });
            cfg.CreateMap<ItemDto, ProcessorItem>()
                .ForMember(item => item.QueueId, expression => { expression.MapFrom(dto => dto.Queue.Id); });
            cfg.CreateMap<QueueDto, QueueModel>();
            cfg.CreateMap<PreProcessorJobDto, PreProcessingItemJob>()
                .ForMember(job => job.CanRetry, expression => { expression.Ignore(); });
        }).CreateMapper();

        public GetPreProcessorListRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement)
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
        }

        public async Task<GetPreProcessorListResponse> Handle(GetPreProcessorListRequest request,
            CancellationToken cancellationToken)
        {
            // AsSplitQuery loads the included collections in separate SQL queries rather than one
            // wide join. ThenBy Id breaks ties between equal CreatedUtc values, so page boundaries
            // stay stable between requests.
            IQueryable<PreProcessorDto> query = _readModel.PreProcessors
                .Include(x => x.Item)
                .ThenInclude(x => x.File)
                .Include(x => x.Item)
                .ThenInclude(x => x.Queue)
                .Include(x => x.Stages)
                .ThenInclude(x => x.Transactions)
                .Include(x => x.Stages)
                .ThenInclude(x => x.Stage)
                .AsNoTracking()
                .AsSplitQuery()
                .OrderByDescending(x => x.CreatedUtc)
                .ThenBy(x => x.Id);

            query = filterQuery(request, query);

            // The count is taken on the filtered query before Skip/Take, so it reports every
            // match, not just this page.
            var recordCount = await query.LongCountAsync(cancellationToken);

            // Page is one-based: Page 3 with PageSize 50 skips 100 rows and takes the next 50.
            var jobs = await query
                    .Skip((request.Page - 1) * request.PageSize)
                    .Take(request.PageSize)
                    .ToListAsync(cancellationToken)
                ;

            var items = _mapper.Map<List<PreProcessorItem>>(jobs);
            var pages = _pageManagement.GetPages()
                .OfType<IIndexingPage>()
                .ToList();

            // merge page info into job stages
            var itemPageGroups = items.GroupBy(i => i.Item.Queue.TypeId).ToList();
            // A group whose queue type belongs to no indexing page keeps its stages as mapped,
            // with no display data added.
            foreach (var itemPageGroup in itemPageGroups)
            {
                // If several pages list the same queue type, only the first in the page service's
                // order is used.
                var type = pages
                    .FirstOrDefault(p => p.QueueTypes.Any(type => type.Id == itemPageGroup.Key));

                if (type == null)
                    continue;

                // Stages from all items in the group are pooled by StageId, so one lookup updates
                // every matching stage across those items.
                var stageGroups = itemPageGroup.SelectMany(y => y.Stages).GroupBy(y => y.StageId).ToList();

                foreach (var stageGroup in stageGroups)
                {
                    var stages = type.Stages.Where(y => y.Id == stageGroup.Key);

                    // If the page lists the same stage id more than once, the later definition
                    // overwrites the earlier one.
                    foreach (var stage in stages)
                    {
                        foreach (var y in stageGroup)
                        {
                            y.DisplayOrder = stage.DisplayOrder;
                            y.DisplayName = stage.DisplayName;
                        }
                    }
                }
            }

            return new GetPreProcessorListResponse(recordCount, items);
        }

        private IQueryable<PreProcessorDto> filterQuery(GetPreProcessorListRequest request, IQueryable<PreProcessorDto> query)
        {
            // A null filter, a null status, and a null or empty page id list each leave the query
            // unchanged.
            if (request.Filter == null)
                return query;
            if (request.Filter.FilterStatus != null)
            {
                // The filter status is converted to the read model's Status through the shared
                // mapper before the comparison.
                var filterStatus = _mapper.Map<Status>(request.Filter.FilterStatus);
                query = query.Where(y => y.Status == filterStatus);
            }

            if (request.Filter.PageIds != null && request.Filter.PageIds.Any())
            {
                var queueTypeIds = new List<Guid>();
                // Page ids that match no indexing page are skipped, and deleted queue types are
                // dropped. If nothing remains, the list is empty and the Contains filter matches
                // no rows.
                foreach (var pageId in request.Filter.PageIds)
                {
                    var page = _pageManagement.GetPages()
                        .OfType<IIndexingPage>()
                        .FirstOrDefault(p => p.Id == pageId)
                    ;

                    if (page == null)
                        continue;

                    queueTypeIds.AddRange(page.QueueTypes
                        .Where(t => !t.Deleted)
                        .Select(q => q.Id)
                        .ToList());
                }

                // The queueTypeIds list is captured by the query and compared against each item's
                // queue type id.
                query = query.Where(y => queueTypeIds.Contains(y.Item.Queue.TypeId));
            }

            return query;
        }
    }
}
