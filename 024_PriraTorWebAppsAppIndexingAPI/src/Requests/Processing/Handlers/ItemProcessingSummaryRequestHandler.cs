/*
 * Builds a paged summary of the processing runs recorded for one item. The handler first checks
 * that the user may view the item's queue, which throws before any processor data is read. It then
 * counts the item's processor records, loads one page with their item, queue, file, stages and
 * jobs, and maps them to models through a shared mapper. Each model is then enriched from its
 * action configuration: action display data, stage names and types, and stages and jobs put in
 * order. PageModelConverter is the mapper's custom conversion from indexing pages to page models.
 */
using AutoMapper;
using MediatR;

using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;

using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Seedwork.API.Requests;
using PriraTor.WebApps.Util.Enumerable;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers
{
    internal class ItemProcessingSummaryRequestHandler : IRequestHandler<ItemProcessingSummaryRequest, ProcessingSummaryResponse>
    {
        /// <summary>
        /// Built once per process and shared by every handler instance, since the map configuration
        /// never changes.
        /// </summary>
        static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<ProcessorV2Dto, ProcessingSummaryItemModel>()
                .ForMember(model => model.Name, expression => expression.MapFrom<string>((dto, model) => dto.Item.File?.Name ?? dto.Item.Id.ToString()))
                .ForMember(model => model.Action, expression => expression.MapFrom<ProcessingSummaryActionModel>((v2Dto, model) => new ProcessingSummaryActionModel { Id = v2Dto.ActionId }));
            // MemberList.None skips validation of unmapped members, and ignoring Id keeps the id
            // already copied from the processor record.
            cfg.CreateMap<IActionConfiguration, ProcessingSummaryActionModel>(MemberList.None).ForMember(model => model.Id, expression => expression.Ignore());
            cfg.CreateMap<IActionDisplay, ProcessingSummaryActionModel>();
            cfg.CreateMap<QueueDto, QueueModel>();
            cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();
            cfg.CreateMap<ProcessorV2StageDto, ProcessingSummaryItemStageModel>().ForMember(model => model.Id, expression => expression.MapFrom(dto => dto.StageId));
            cfg.CreateMap<ProcessorV2JobDto, ProcessingSummaryItemJobModel>();
            cfg.CreateMap<IPage, GroupMemberModel>();
            cfg.CreateMap<ItemDto, PreProcessingItem>();
        }).CreateMapper();

        private readonly IActionLocator _actionLocator;
        private readonly IFileStorageRepository _files;
        private readonly IPageManagementService _pageManagement;
        private readonly IPermissionsService _permissions;
        private readonly IndexingReadContext _readModel;
        private readonly IPrincipal _user;

        public ItemProcessingSummaryRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement,
            IFileStorageRepository files, IPermissionsService permissions, IPrincipal user, IActionLocator actionLocator)
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
            _files = files;
            _permissions = permissions;
            _user = user;
            _actionLocator = actionLocator;
        }

        public async Task<ProcessingSummaryResponse> Handle(ItemProcessingSummaryRequest request, CancellationToken cancellationToken)
        {
            // Runs before the query, so a denied user gets an exception and no processor data is
            // loaded.
            await guardQueue(request.ItemId);
            IQueryable<ProcessorV2Dto> query = _readModel.ProcessorsV2.AsNoTracking().Include(p => p.Item).ThenInclude(i => i.Queue)
                .Include(dto => dto.Item).ThenInclude(dto => dto.File).Include(dto => dto.Stages).ThenInclude(dto => dto.Jobs)
                .Where(dto => dto.Item.Id == request.ItemId)
                .OrderByDescending(dto => dto.Finished);
            // Counts every matching processor before paging, for the total and page figures in the
            // response.
            var processorCount = await query.CountAsync()
                ;

			// Page is 1-based: with Page 3 and PageSize 20, rows 41 to 60 are taken.
			query = query.Skip(request.PageSize * (request.Page - 1)).Take(request.PageSize);
            var results = await query.ToListAsync(cancellationToken);
            var processors = Mapper.Map<ProcessingSummaryItemModel[]>(results);

            // Each distinct action id is looked up once, then keyed by configuration id for the
            // grouping below.
            var actions = results.Select(v2Dto => v2Dto.ActionId).Distinct().Select(guid => _actionLocator.For(guid))
                .NonNull()
                .ToDictionary(configuration => configuration.Id, configuration => configuration);

            foreach (var grouping in processors.GroupBy(i => i.Action.Id))
            {
                // Processors whose action has no configuration keep only the action id and their
                // stages in stored order.
                if (!actions.TryGetValue(grouping.Key, out var actionConfiguration))
                    continue;
                
                foreach (var itemModel in grouping)
                {
                    // Configuration and then its display data are mapped onto the same action
                    // model, so display values overwrite overlapping members.
                    Mapper.Map(actionConfiguration, itemModel.Action);
                    Mapper.Map(actionConfiguration.Display, itemModel.Action);
                    // Prefers the display name and falls back to the configuration name when the
                    // display name is null.
                    itemModel.Action.Name = actionConfiguration.Display.Name ?? actionConfiguration.Name;
                    itemModel.Stages = itemModel.Stages.OrderBy(y => y.Order).ToArray();
                    foreach (var stageModel in itemModel.Stages)
                    {
                        stageModel.Jobs = stageModel.Jobs.OrderBy(y => y.Started).ToArray();
                        var stage = actionConfiguration.Stages.FirstOrDefault(s => s.Id == stageModel.Id);
                        if (stage == null) break;
                        stageModel.Name = stage.Name;
                        // Stage type is the runtime class name of the configured stage.
                        stageModel.Type = stage.GetType().Name;
                    }
                }
            }
            
            return new ProcessingSummaryResponse
            {
                Processors = processors,
                PageNumber = request.Page,
                TotalPages = (long)Math.Ceiling(processorCount / (double)request.PageSize),
                TotalProcessors = processorCount
            };
        }

        private async Task guardQueue(Guid itemId)
        {
            // If the item does not exist, FirstOrDefaultAsync yields the default queue id, and
            // authorization is checked against that value.
            var queueId = await _readModel.Items.Where(y => y.Id == itemId).Select(y => y.QueueId).FirstOrDefaultAsync();
            var resource = IndexingResource.ForQueue(queueId);
            if (!_permissions.Authorize(_user, resource, "http://webapps.prirator.com/authorization/operations/indexing/queue#view")) 
                throw new InvalidOperationException("Unable to access item");
        }
    }

    internal class PageModelConverter : ITypeConverter<IIndexingPage, PageModel>
    {
        public PageModel Convert(IIndexingPage source, PageModel destination, ResolutionContext context)
        {
            // AutoMapper may pass no destination when it creates a new object, so one is made
            // here.
            destination ??= new PageModel();
			
            destination.Id = source.Id;
            // Always false, whatever the source page holds.
            destination.DetailedHistory = false;
            destination.Name = source.Name;
			// The remaining values are copied from the page's general display settings.
			destination.ShowFieldsHeader = source.Display.General.ShowFieldsHeader;
            destination.UseFullScreenWidth = source.Display.General.UseFullScreenWidth;
            destination.UseFullWidthGrids = source.Display.General.UseFullWidthGrids;
            destination.FieldsColWidth = source.Display.General.FieldsColWidth;
            destination.GridFieldsHeight = source.Display.General.GridFieldsHeight;
            destination.ConfidenceBadgeDisplayLevel = source.Display.General.ConfidenceBadgeDisplayLevel;
            
            return destination;
        }
    }
}
