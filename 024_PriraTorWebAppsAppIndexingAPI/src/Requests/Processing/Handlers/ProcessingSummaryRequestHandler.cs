/*
 * Answers a MediatR request for one page of the processors in a queue, or for a single processor
 * when ProcessorId is given. Handle first checks view permission, then builds a read-only Entity
 * Framework query that filterQuery narrows and sortQuery orders before paging, and counts all
 * matches with the same filter. It then loads the queue, finds the indexing page whose queue types
 * include the queue's type, and maps everything through one shared static AutoMapper instance.
 * Each mapped item gets its action and stage names from the action locator, and buildMoveGroups
 * adds the page's move targets last.
 */
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util.Enumerable;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;

internal class ProcessingSummaryRequestHandler : IRequestHandler<ProcessingSummaryRequest, ProcessingSummaryResponse>
{
    /// <summary>
    /// Built once in the static constructor and shared by every handler instance, so each mapping
    /// used below must be registered there.
    /// </summary>
    private static readonly IMapper Mapper;

    private readonly IActionLocator _actionLocator;
    private readonly IFileStorageRepository _files;
    private readonly IPageManagementService _pageManagement;
    private readonly IPermissionsService _permissions;
    private readonly IndexingReadContext _readModel;
    private readonly IPrincipal _user;

    static ProcessingSummaryRequestHandler()
    {
        Mapper = new MapperConfiguration(cfg =>
        {
            // Name falls back to the item's Id text when the item has no file. Action starts with
            // only its Id, and Handle fills the rest from the action configuration.
            cfg.CreateMap<ProcessorV2Dto, ProcessingSummaryItemModel>()
                .ForMember(model => model.Name,
                    expression => expression.MapFrom((dto, model) => dto.Item.File?.Name ?? dto.Item.Id.ToString()))
                .ForMember(model => model.Action,
                    expression => expression.MapFrom((v2Dto, model) => new ProcessingSummaryActionModel
                    {
                        Id = v2Dto.ActionId
                    }));
            // Id is ignored so that mapping a configuration onto an existing action model keeps
            // the ActionId set by the map above.
            cfg.CreateMap<IActionConfiguration, ProcessingSummaryActionModel>(MemberList.Destination)
                .ForMember(model => model.Id, expression => expression.Ignore());
            cfg.CreateMap<IActionDisplay, ProcessingSummaryActionModel>();
            cfg.CreateMap<QueueDto, QueueModel>();
            cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();
            // StageId becomes Id so Handle can match each stage model to a stage of the action
            // configuration by Id.
            cfg.CreateMap<ProcessorV2StageDto, ProcessingSummaryItemStageModel>()
                .ForMember(model => model.Id, expression => expression.MapFrom(dto => dto.StageId));
            cfg.CreateMap<ProcessorV2JobDto, ProcessingSummaryItemJobModel>();
            cfg.CreateMap<IPage, GroupMemberModel>();
            cfg.CreateMap<ItemDto, PreProcessingItem>();
        }).CreateMapper();
    }

    public ProcessingSummaryRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement,
        IFileStorageRepository files, IPermissionsService permissions, IPrincipal user, IActionLocator actionLocator)
    {
        _readModel = readModel;
        _pageManagement = pageManagement;
        _files = files;
        _permissions = permissions;
        _user = user;
        _actionLocator = actionLocator;
    }

    public async Task<ProcessingSummaryResponse> Handle(ProcessingSummaryRequest message,
        CancellationToken cancellationToken)
    {
        // guardQueue returns a faulted task, so this await throws QueueNotFoundException before
        // any query runs, and a denied queue looks the same as a missing one.
        await guardQueue(message.QueueId);

        // Item is included twice so that ThenInclude can reach both its Queue and its File.
        IQueryable<ProcessorV2Dto> processorsQuery = _readModel.ProcessorsV2
            .AsNoTracking()
            .Include(p => p.Item)
            .ThenInclude(i => i.Queue)
            .Include(dto => dto.Item)
            .ThenInclude(dto => dto.File)
            .Include(dto => dto.Stages)
            .ThenInclude(dto => dto.Jobs);
        // Filtering and sorting happen before Skip/Take so that the page is cut from the filtered,
        // ordered sequence.
        processorsQuery = filterQuery(message, processorsQuery);
        processorsQuery = sortQuery(message, processorsQuery);

        if (message.ProcessorId.HasValue)
        {
            processorsQuery = processorsQuery
                .Where(dto => dto.Queue.Id == message.QueueId)
                .Where(p => p.Id == message.ProcessorId);
        }
        else
        {
            // Page is 1-based: Page 3 with PageSize 20 skips 40 rows and takes the next 20.
            processorsQuery = processorsQuery
                .Where(dto => dto.Queue.Id == message.QueueId)
                .Skip(message.PageSize * (message.Page - 1))
                .Take(message.PageSize);
        }

        var processors = await processorsQuery.ToListAsync(cancellationToken);

        // Uses the same filter but no sort or paging, so the count covers every match and not just
        // this page.
        var countQuery = _readModel.ProcessorsV2.AsNoTracking().Where(p => p.Queue.Id == message.QueueId);
        countQuery = filterQuery(message, countQuery);
        var processorsCount = await countQuery.LongCountAsync(cancellationToken);

        var queue = await _readModel.Queues.FindAsync(message.QueueId);

        // The first indexing page listing the queue's type, or null, which leaves the response's
        // queue Type and Page null.
        var queueType = _pageManagement.GetPages()
            .OfType<IIndexingPage>()
            .FirstOrDefault(p => p.QueueTypes.Any(type => type.Id == queue.TypeId));

        var queueTypeConfiguration = queueType?.QueueTypes.FirstOrDefault(q => q.Id == queue.TypeId);

        var queueName = QueueService.GetQueueName(queue, queueTypeConfiguration);

        var itemModels = Mapper.Map<ProcessingSummaryItemModel[]>(processors);
        // Each distinct action Id is resolved once, and NonNull drops Ids the locator cannot
        // resolve.
        var actions = processors.Select(v2Dto => v2Dto.ActionId).Distinct()
            .Select(guid => _actionLocator.For(guid)).NonNull()
            .ToDictionary(configuration => configuration.Id, configuration => configuration);

        // Items whose action was not resolved are skipped and keep an action model that holds only
        // its Id.
        foreach (var processorGroup in itemModels.GroupBy(i => i.Action.Id))
        {
            if (!actions.TryGetValue(processorGroup.Key, out var actionConfiguration))
            {
                continue;
            }

            foreach (var @group in processorGroup)
            {
                // The configuration is mapped first, then its Display, and Name is set last so the
                // display name wins over the configuration name when present.
                Mapper.Map(actionConfiguration, @group.Action);
                Mapper.Map(actionConfiguration.Display, @group.Action);

                @group.Action.Name = actionConfiguration.Display.Name ?? actionConfiguration.Name;

                @group.Stages = @group.Stages.OrderBy(y => y.Order).ToArray();
                
                foreach (var stageModel in @group.Stages)
                {
                    stageModel.Jobs = stageModel.Jobs.OrderBy(y => y.Started).ToArray();
                    
                    var stageConfiguration = actionConfiguration.Stages.FirstOrDefault(s => s.Id == stageModel.Id);

                    // The loop stops at the first stage with no matching configuration, so later
                    // stages keep no name or type and their jobs stay in their loaded order.
                    if (stageConfiguration == null)
                    {
                        break;
                    }

                    stageModel.Name = stageConfiguration.Name;
                    // Type is the runtime class name of the stage configuration.
                    stageModel.Type = stageConfiguration.GetType().Name;
                }
            }
        }

        // TotalPages rounds up: 45 processors with PageSize 20 gives 2.25, so 3 pages; 0
        // processors gives 0.
        var result = new ProcessingSummaryResponse
        {
            Processors = itemModels,
            PageNumber = message.Page,
            TotalPages = (long)Math.Ceiling((double)processorsCount / message.PageSize),
            TotalProcessors = processorsCount,
            Queue = new QueueModel
            {
                Id = queue.Id,
                Name = queueName,
                Type = queueTypeConfiguration == null ? null : new QueueTypeModel
                {
                    Id = queueTypeConfiguration.Id,
                    Default = queueTypeConfiguration.Default,
                    Name = queueTypeConfiguration.Name,
                    Type = queueTypeConfiguration.ResolveType()
                }
            },
            Page = queueType == null ? null : Mapper.Map<PageModel>(queueType)
        };

        // Runs after Page is mapped; when queueType is null it returns before touching the null
        // Page.
        buildMoveGroups(queueType, result.Page);

        return result;
    }

    private void buildMoveGroups(IIndexingPage page, PageModel model)
    {
        // A missing page or a page without a group gets no move targets, and model.Group stays as
        // the mapper left it.
        if (page?.Group == null)
        {
            return;
        }

        // Members are the pages whose Id appears in the group's page list, in the order GetPages
        // returns them.
        model.Group = new GroupModel
        {
            CanMoveItems = page.Group.Enabled,
            ControlName = page.Group.ControlName,
            Members = Mapper.Map<GroupMemberModel[]>(_pageManagement.GetPages().Where(p =>
                page.Group.Pages.Any(s => s == p.Id)))
        };
    }

    /// <summary>
    /// Returns a faulted Task rather than throwing, so the exception surfaces when Handle awaits
    /// it.
    /// </summary>
    private Task guardQueue(Guid queueId)
    {
        if (!_permissions.Authorize(_user, IndexingResource.ForQueue(queueId),
                "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
        {
            return Task.FromException(new QueueNotFoundException(queueId));
        }

        return Task.CompletedTask;
    }

    private IQueryable<ProcessorV2Dto> filterQuery(ProcessingSummaryRequest request, IQueryable<ProcessorV2Dto> query)
    {
        // A null Filter returns the query unchanged, so the ProcessorId condition below is skipped
        // as well, and the count query in Handle is then not narrowed to that processor.
        if (request.Filter == null)
        {
            return query;
        }

        if (request.Filter.FilterStatus.HasValue)
        {
            // Converts the request's status to the domain Status through the shared Mapper before
            // comparing.
            var filterStatus = Mapper.Map<PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status>(request.Filter.FilterStatus);
            query = query.Where(y => y.Status == filterStatus);
        }

        if (request.ProcessorId.HasValue)
        {
            query = query.Where(p => p.Id == request.ProcessorId);
        }

        return query;
    }

    private IQueryable<ProcessorV2Dto> sortQuery(ProcessingSummaryRequest request, IQueryable<ProcessorV2Dto> query)
    {
        // With no Filter, no Sort or an empty By, the newest Started comes first.
        if (request.Filter is not { Sort: not null } || string.IsNullOrEmpty(request.Filter.Sort.By))
        {
            return query.OrderByDescending(y => y.Started);
        }

        var requestFilterSort = request.Filter.Sort;
        switch (requestFilterSort.By)
        {
            case "item":
                // Only an explicit false sorts ascending; true or null sorts descending.
                return requestFilterSort.Descending is false
                    ? query.OrderBy(y => y.Item.File.Name)
                    : query.OrderByDescending(y => y.Item.File.Name);
            case "started":
                return requestFilterSort.Descending is false
                    ? query.OrderBy(y => y.Started)
                    : query.OrderByDescending(y => y.Started);
            case "status":
                return requestFilterSort.Descending is false
                    ? query.OrderBy(y => y.Status)
                    : query.OrderByDescending(y => y.Status);
            case "completed":
                return requestFilterSort.Descending is false
                    ? query.OrderBy(y => y.Finished)
                    : query.OrderByDescending(y => y.Finished);
        }

        // An unrecognised By value leaves the query without any ordering before it is paged.
        return query;
    }
}
