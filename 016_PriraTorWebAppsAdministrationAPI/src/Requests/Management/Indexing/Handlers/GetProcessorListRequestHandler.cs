/*
 * Serves one page of indexing processors. Processor rows are loaded with their item, queue, file,
 * stages and jobs, then filtered, sorted and counted before paging, so the totals reflect the
 * filters. The rows are mapped to models and grouped by queue type. Each group gets the indexing
 * page that lists that type. Within a group, items are grouped by action id, and each item's
 * action and stage details come from the page's action configuration or, failing that, from the
 * action locator. A single static mapper holds every object mapping used here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.API.Models.Indexing.Processor;
using PriraTor.WebApps.Administration.API.Requests.Indexing;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.Domain.ProcessorV2;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Management.Indexing.Handlers
{
    public class GetProcessorListRequestHandler : IRequestHandler<GetProcessorListRequest, GetProcessorListResponse>
    {
        private readonly IPageManagementService _pageManagement;
        private readonly IndexingReadContext _readModel;
        private readonly IActionLocator _actionLocator;

        public GetProcessorListRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement, IActionLocator actionLocator)
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
            _actionLocator = actionLocator;
        }

        // ReSharper disable once MethodTooLong
        public async Task<GetProcessorListResponse> Handle(GetProcessorListRequest request, CancellationToken cancellationToken)
        {
            // Item is included twice because each ThenInclude extends only its own Include path,
            // so the Queue and File branches each need a separate Include.
            IQueryable<ProcessorV2Dto> query = _readModel.ProcessorsV2.AsNoTracking()
                .Include(p => p.Item)
                .ThenInclude(item => item.Queue)
                .Include(p => p.Item)
                .ThenInclude(item => item.File)
                .Include(p => p.Stages)
                .ThenInclude(stage => stage.Jobs);
            
            query = filterQuery(request, query);
            query = sortQuery(request, query);

            // The count runs before Skip/Take, so it covers every filtered row and not just the
            // current page.
            var processorCount = await query.LongCountAsync(cancellationToken);

            // Page is 1-based: page 3 with a PageSize of 20 skips 40 rows and takes 20.
            query = query.Skip(request.PageSize * (request.Page - 1))
                .Take(request.PageSize);

            // Fetch items
            var items = await query.ToListAsync(cancellationToken);

            // We 'hydrate' each processor item with dynamic values based on runtime action or page configuration
            var map = Mapper.Map<ProcessorItemModel[]>(items);
            // Grouping by queue type lets the page lookup run once per type rather than once per
            // item.
            foreach (var itemPageGroup in map.GroupBy(i => i.Item.Queue.TypeId))
            {
                // Items whose queue type has no matching indexing page are left with no Page, and
                // their actions and stages are not hydrated.
                var page = _pageManagement.GetPages()
                    .OfType<IIndexingPage>()
                    .FirstOrDefault(p => p.QueueTypes.Any(type => type.Id == itemPageGroup.Key));

                if (page == null)
                {
                    continue;
                }

                var pageModel = Mapper.Map<PageModel>(page);

                foreach (var item in itemPageGroup)
                {
                    item.Item.Page = pageModel;
                }

                // Each action id is resolved once and then applied to every item in the group.
                foreach (var groupedAction in itemPageGroup.GroupBy(i => i.Action.Id))
                {
                    // An action defined on the page takes precedence; the locator is consulted
                    // only when the page has none with that id.
                    var actionConfiguration = page.Actions.FirstOrDefault(a => a.Id == groupedAction.Key);
                    if (actionConfiguration == null)
                    {
                        actionConfiguration = _actionLocator.For(groupedAction.Key);
                    }

                    if (actionConfiguration == null)
                    {
                        continue;
                    }

                    foreach (var item in groupedAction)
                    {
                        // The configuration is mapped first and its display second, so display
                        // values overwrite any overlapping members. The configuration map ignores
                        // Id, which keeps the ActionId taken from the row.
                        Mapper.Map(actionConfiguration, item.Action);
                        Mapper.Map(actionConfiguration.Display, item.Action);

                        // The display name wins when set; otherwise the configuration's own name
                        // is used.
                        item.Action.Name = actionConfiguration.Display.Name ?? actionConfiguration.Name;
                        
                        item.Stages = item.Stages.OrderBy(y => y.Order)
                            .ToArray();
                        
                        // ReSharper disable once ForCanBeConvertedToForeach
                        // As we are mutating the stageModel, we cannot use a foreach.
                        for (var i = 0; i < item.Stages.Length; i++)
                        {
                            var stageModel = item.Stages[i];
                            // Jobs are shown in start order within each stage.
                            stageModel.Jobs = stageModel.Jobs.OrderBy(y => y.Started)
                                .ToArray();
                            
                            // Stage models carry the StageId as Id, which is matched here against
                            // the configuration. The first unmatched stage ends the loop, so it
                            // and every later stage of that item keep no Name or Type.
                            var stage = actionConfiguration.Stages.FirstOrDefault(s => s.Id == stageModel.Id);
                            if (stage == null)
                            {
                                break;
                            }

                            stageModel.Name = stage.Name;
                            // Type holds the runtime class name of the stage configuration.
                            stageModel.Type = stage.GetType().Name;
                        }
                    }
                }
            }

            // TotalPages rounds up: 45 processors with a PageSize of 20 gives 2.25, which becomes
            // 3.
            return new GetProcessorListResponse {
                PageNumber = request.Page,
                Processors = map,
                TotalPages = (long) Math.Ceiling(processorCount / (double) request.PageSize),
                TotalProcessors = processorCount
            };
        }

        
        // ReSharper disable once CyclomaticComplexity
        private IQueryable<ProcessorV2Dto> sortQuery(GetProcessorListRequest request, IQueryable<ProcessorV2Dto> query)
        {
            // With no sort requested, the newest started processors come first.
            if (request.Filter == null || request.Filter.Sort == null || string.IsNullOrEmpty(request.Filter.Sort.By))
            {
                return query.OrderByDescending(y => y.Started);
            }

            var sort = request.Filter.Sort;
            switch (sort.By)
            {
                case "item":
                    if (sort.Descending)
                    {
                        return query.OrderByDescending(y => y.Item.File.Name);
                    }
                    
                    return query.OrderBy(y => y.Item.File.Name);
                case "started":
                    if (sort.Descending)
                    {
                        return query.OrderByDescending(y => y.Started);
                    }
                   
                    return query.OrderBy(y => y.Started);
                
                case "status":
                    if (sort.Descending)
                    {
                        return query.OrderByDescending(y => y.Status);
                    }
                   
                    return query.OrderBy(y => y.Status);
                
                case "completed":
                    if (sort.Descending)
                    {
                        return query.OrderByDescending(y => y.Finished);
                    }
                   
                    return query.OrderBy(y => y.Finished);
            }

            // An unrecognised sort key returns the query without any ordering applied.
            return query;
        }


        // ReSharper disable once CyclomaticComplexity
        private IQueryable<ProcessorV2Dto> filterQuery(GetProcessorListRequest request, IQueryable<ProcessorV2Dto> query)
        {
            if (request.Filter == null)
            {
                return query;
            }

            // The API status value is mapped to the domain Status enum so the comparison can run
            // in the database query.
            if (request.Filter.FilterStatus.HasValue)
            {
                var filterStatus = Mapper.Map<Status>(request.Filter.FilterStatus);
                query = query.Where(y => y.Status == filterStatus);
            }

            // Pages matched by the page filter are kept so the action filter can search only their
            // actions.
            var pages = new List<IIndexingPage>();
            
            if (request.Filter.PageIds != null && request.Filter.PageIds.Any())
            {
                var queueTypeIds = new List<Guid>();
                foreach (var pageId in request.Filter.PageIds)
                {
                    var page = _pageManagement.GetPages()
                        .OfType<IIndexingPage>()
                        .FirstOrDefault(p => p.Id == pageId);

                    // Page ids that match no indexing page are skipped silently.
                    if (page == null)
                    {
                        continue;
                    }

                    pages.Add(page);

                    // Deleted queue types are excluded, so their processors drop out of the page
                    // filter.
                    queueTypeIds.AddRange(page.QueueTypes
                        .Where(t => !t.Deleted)
                        .Select(q => q.Id)
                        .ToList());
                }
                
                // If none of the requested page ids resolve, queueTypeIds is empty and this filter
                // matches no rows.
                query = query.Where(y => queueTypeIds.Contains(y.Queue.TypeId));
            }

            if (!string.IsNullOrEmpty(request.Filter.Action))
            {
                // Without a page filter, the action alias is searched across all indexing pages.
                var pool = pages.Any()
                    ? pages
                    : _pageManagement.GetPages()
                        .OfType<IIndexingPage>()
                        .ToList();

                // Aliases match case-insensitively using invariant culture, and the same alias may
                // resolve to several action ids.
                var actions = pool.SelectMany(p => p.Actions)
                    .Where(a => string.Equals(a.Alias, request.Filter.Action, StringComparison.InvariantCultureIgnoreCase))
                    .Select(a => a.Id)
                    .ToList();
                
                // When the alias matches no action, the action filter is not applied and the rows
                // are left unfiltered by action.
                if (actions.Any())
                {
                    query = query.Where(y => actions.Contains(y.ActionId));    
                }
            }

            return query;
        }

        /// <summary>
        /// The mapper is built once per type and shared by every handler instance and request.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            // Name falls back to the item id when the item has no file. Action starts with only
            // its Id; the rest of its members are filled in by the hydration step in Handle.
            cfg.CreateMap<ProcessorV2Dto, ProcessorItemModel>()
                .ForMember(model => model.Name, expression => expression.MapFrom((dto, model) => dto.Item.File?.Name ?? dto.Item.Id.ToString()))
                .ForMember(model => model.Action, expression => expression.MapFrom((v2Dto, model) => new ProcessorItemActionModel {
                    Id = v2Dto.ActionId
                }));

            // MemberList.None turns off unmapped-member validation for this map, and Id is ignored
            // so that the action id taken from the processor row is not overwritten.
            cfg.CreateMap<IActionConfiguration, ProcessorItemActionModel>(MemberList.None)
                .ForMember(model => model.Id, expression => expression.Ignore());

            cfg.CreateMap<IActionDisplay, ProcessorItemActionModel>();
            
            // Stage models take their Id from StageId, which is the key matched against the action
            // configuration's stages.
            cfg.CreateMap<ProcessorV2StageDto, ProcessorItemStageModel>()
                .ForMember(model => model.Id, expression => expression.MapFrom(dto => dto.StageId));

            cfg.CreateMap<ProcessorV2JobDto, ProcessorItemJobModel>();

            cfg.CreateMap<ItemDto, ProcessorItem>();
            cfg.CreateMap<QueueDto, QueueModel>();

            // Page models are built by PageModelConverter instead of member-by-member mapping.
            cfg.CreateMap<IIndexingPage, PageModel>()
                .ConvertUsing<PageModelConverter>();
        })
        .CreateMapper();
    }
}
