/*
 * Returns one page of pre-processor records from the indexing read model, filtered and sorted as
 * the request asks, and adds page and stage names from the page management service. Handle builds
 * an eager-loading query, then applies filterQuery and sortQuery in that order. It counts the
 * matches before it takes the requested page. The rows are mapped with a static AutoMapper
 * instance that every handler instance shares. Items are then grouped by queue type, so that each
 * group gets its indexing page and stage names.
 */
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.API.Requests.Indexing;
using PriraTor.WebApps.Administration.API.Models.Indexing.PreProcessor;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.ReadModel.PreProcessing;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Status = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Handlers
{
    public class GetPreProcessorListRequestHandler : IRequestHandler<GetPreProcessorListRequest, GetPreProcessorListResponse>
    {
        private readonly IndexingReadContext _readModel;
        private readonly IPageManagementService _pageManagement;

        public GetPreProcessorListRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement)
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
        }

        public async Task<GetPreProcessorListResponse> Handle(GetPreProcessorListRequest request,
            CancellationToken cancellationToken)
        {
            // Item is included twice so that both File and Queue load under it. Stages load
            // together with their Jobs because the mapping and the stage ordering below read these
            // in memory.
            var preProcessorQuery = _readModel.PreProcessors
                .Include(dto => dto.Item)
                .ThenInclude(dto => dto.File)
                .Include(dto => dto.Item)
                .ThenInclude(dto => dto.Queue)
                .Include(dto => dto.Stages)
                .ThenInclude(dto => dto.Jobs)
                .AsQueryable();

            preProcessorQuery = filterQuery(request, preProcessorQuery);
            preProcessorQuery = sortQuery(request, preProcessorQuery);

            // The count comes from the filtered query before Skip/Take, so TotalProcessors covers
            // every match and not just this page.
            var preProcessorCount = await preProcessorQuery.LongCountAsync(cancellationToken);
            // Page is 1-based: Page 3 with PageSize 20 skips 40 rows and takes 20.
            var preProcessors =
                await preProcessorQuery.Skip(request.PageSize * (request.Page - 1)).Take(request.PageSize)
                    .ToListAsync(cancellationToken);

            var preProcessorItems = _mapper.Map<List<PreProcessorItem>>(preProcessors);
            foreach (var preProcessorItem in preProcessorItems)
            {
                // Orders the stages by the latest Started among their jobs. A stage whose latest
                // Started is null is given DateTimeOffset.MaxValue, so it sorts after the started
                // ones.
                preProcessorItem.Stages = preProcessorItem.Stages.OrderBy(y =>
                    y.Jobs.Max(j => j.Started) == null ? DateTimeOffset.MaxValue : y.Jobs.Max(j => j.Started));
            }

            // Grouping by queue type means the page lookup runs once per type rather than once per
            // item.
            foreach (var itemPageGroup in preProcessorItems.GroupBy(i => i.Item.Queue.TypeId))
            {
                // Takes the first indexing page that lists this queue type. If no page lists it,
                // the group's items get no page model and no stage names.
                var page = _pageManagement.GetPages().OfType<IIndexingPage>()
                    .FirstOrDefault(p => p.QueueTypes.Any(type => type.Id == itemPageGroup.Key));
                if (page == null)
                {
                    continue;
                }

                // This mapping runs through PageModelConverter, which is set up in the mapper
                // configuration.
                var pageModel = _mapper.Map<PageModel>(page);

                foreach (var preProcessorItem in itemPageGroup)
                {
                    preProcessorItem.Item.Page = pageModel;
                }

                // Stages from every item in the group are grouped by StageId, so each stage
                // definition is looked up once.
                foreach (var stageGroup in itemPageGroup.SelectMany(y => y.Stages).GroupBy(y => y.StageId))
                {
                    var stage = (page as LegacyIndexingPage).Page.PreProcessing.Stages.FirstOrDefault(y => y.Id == stageGroup.Key);
                    if (stage == null)
                    {
                        // When the page's own pre-processing stages lack this id, this searches
                        // all indexing pages for one whose PreProcessors include it, then takes
                        // the stage from that page. If neither search finds it, the stages keep
                        // their mapped Name.
                        var legacyPage = _pageManagement.GetPages().OfType<IIndexingPage>().Cast<LegacyIndexingPage>().Where(p => p.PreProcessors.Any(pp => pp.Id == stageGroup.Key)).FirstOrDefault(y => y != null);
                        if (legacyPage == null)
                        {
                            continue;
                        }

                        stage = legacyPage.Page.PreProcessing.Stages.FirstOrDefault(y => y.Id == stageGroup.Key);
                        if (stage == null)
                        {
                            continue;
                        }
                    }
                    
                    foreach (var item in stageGroup)
                    {
                        item.Name = stage?.Name;
                    }
                }
            }

            // TotalPages rounds up: 45 matches with PageSize 20 gives 2.25, so the result is 3.
            return new GetPreProcessorListResponse
            {
                Items = preProcessorItems,
                PageNumber = request.Page,
                TotalPages = (long)Math.Ceiling(preProcessorCount / (double)request.PageSize),
                TotalProcessors = preProcessorCount
            };
        }

        /// <summary>
        /// With no filter, no sort, or an empty Sort.By, results come newest Started first. The
        /// keys are matched exactly as written, and an unrecognised key returns the query with no
        /// ordering applied.
        /// </summary>
        private IQueryable<PreProcessorDto> sortQuery(GetPreProcessorListRequest request,
            IQueryable<PreProcessorDto> query)
        {
            if (request.Filter == null || request.Filter.Sort == null || string.IsNullOrEmpty(request.Filter.Sort.By))
            {
                return query.OrderByDescending(y => y.Started);
            }

            var sort = request.Filter.Sort;
            switch (sort.By)
            {
                case "item":
                    return sort.Descending ? query.OrderByDescending(y => y.Item.File.Name) : query.OrderBy(y => y.Item.File.Name);
                case "started":
                    return sort.Descending ? query.OrderByDescending(y => y.Started) : query.OrderBy(y => y.Started);
                case "status":
                    return sort.Descending ? query.OrderByDescending(y => y.Status) : query.OrderBy(y => y.Status);
                case "completed":
                    return sort.Descending ? query.OrderByDescending(y => y.Finished) : query.OrderBy(y => y.Finished);
                default:
                    return query;
            }
        }

        /// <summary>
        /// A null Filter returns the query unchanged. Otherwise the status condition and the page
        /// condition, when present, are both applied.
        /// </summary>
        private IQueryable<PreProcessorDto> filterQuery(GetPreProcessorListRequest request,
            IQueryable<PreProcessorDto> query)
        {
            if (request.Filter == null)
            {
                return query;
            }

            if (request.Filter.FilterStatus != null)
            {
                // The request's status value is converted with AutoMapper to the read model's
                // Status type, so that the comparison can run in the database query.
                var filterStatus = _mapper.Map<Status>(request.Filter.FilterStatus);
                query = query.Where(y =>
                   y.Status == filterStatus);
            }

            // Each requested page id becomes the ids of that page's non-deleted queue types. Page
            // ids with no matching indexing page add nothing. If no ids are gathered, the Contains
            // below matches no rows at all.
            if (request.Filter.PageIds != null && request.Filter.PageIds.Any())
            {
                var queueTypeIds = new List<Guid>();
                foreach (var pageId in request.Filter.PageIds)
                {
                    var page = _pageManagement.GetPages().OfType<IIndexingPage>()
                        .FirstOrDefault(p => p.Id == pageId);
                    
                    if (page != null)
                    {
                        queueTypeIds.AddRange(
                            page.QueueTypes.Where(t => !t.Deleted).Select(q => q.Id).ToList());
                    }
                }

                query = query.Where(y => queueTypeIds.Contains(y.Item.Queue.TypeId));
            }

            return query;
        }

        /// <summary>
        /// PreProcessorItem.Name comes from the item's file name, and ProcessorItem.QueueId comes
        /// from Queue.Id. CanRetry on jobs is ignored, so the mapping leaves it at its default.
        /// </summary>
        private static readonly IMapper _mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();
            cfg.CreateMap<IPreProcessorStage, PreProcessingItemStage>();
            cfg.CreateMap<PreProcessorStageDto, PreProcessingItemStage>();
            cfg.CreateMap<PreProcessorDto, PreProcessorItem>()
                .ForMember(processor => processor.Name, expression => expression.MapFrom(dto => dto.Item.File.Name));
            cfg.CreateMap<ItemDto, ProcessorItem>()
                .ForMember(item => item.QueueId, expression => expression.MapFrom(dto => dto.Queue.Id));
            cfg.CreateMap<QueueDto, QueueModel>();
            cfg.CreateMap<PreProcessorJobDto, PreProcessingItemJob>()
                .ForMember(job => job.CanRetry, expression => expression.Ignore());
        }).CreateMapper();
    }
}
