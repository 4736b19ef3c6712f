/*
 * Answers two pre-processing summary requests from the indexing read model: one lists the
 * pre-processor runs of a single item, the other the runs of a queue. Both build an EF Core query
 * that loads each run's item, file, queue, stages and jobs, page it, and map the rows through one
 * AutoMapper configuration built in the constructor. Each checks the caller's view permission on
 * the queue first and throws before any run is read. Afterward stages are reordered by timestamp,
 * and for the item request their names are replaced from the app page settings.
 */
using System.Data;
using System.Security.Principal;
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Services;
using PreProcessingStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;

internal class ItemPreProcessingSummaryRequestHandler : IRequestHandler<ItemPreProcessingSummaryRequest, PreProcessingSummaryResponse>,
    IRequestHandler<PreProcessingSummaryRequest, PreProcessingSummaryResponse>
{
    private readonly IndexingReadContext _readModel;
    private readonly IMapper _mapper;
    private readonly IPageManagementService _pageManagement;
    private readonly IPermissionsService _permissions;
    private readonly IPrincipal _user;
    private readonly Administration.Infrastructure.Models.SettingsModel _settings;

    public ItemPreProcessingSummaryRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement,
        IPermissionsService permissions, IPrincipal user, Administration.Infrastructure.Models.SettingsModel settings)
    {
        _readModel = readModel;
        _pageManagement = pageManagement;
        _permissions = permissions;
        _user = user;
        // A new mapper configuration is built each time the handler is constructed; every map used
        // by the two Handle methods is declared here.
        _mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();
            cfg.CreateMap<IPreProcessorStage, PreProcessingStage>();
            // A stage's Timestamp is the latest Started among its jobs: jobs started at t1 and a
            // later t2 give t2.
            cfg.CreateMap<PreProcessorStageDto, PreProcessingStage>()
                .ForMember(item => item.Timestamp,
                    exp => exp.MapFrom(dto =>
                        dto.Jobs.Select(y => y.Started).Max())
                );
            cfg.CreateMap<PreProcessorDto, PreProcessor>()
                .ForMember(processor => processor.Name,
                    expression => { expression.MapFrom(dto => dto.Item.File.Name); });
            cfg.CreateMap<ItemDto, PreProcessingItem>()
                .ForMember(item => item.QueueId,
                    expression => expression.MapFrom(dto => dto.Queue.Id));
            cfg.CreateMap<QueueDto, QueueModel>();
            // Fills Items on the destination passed in and returns it, so the Map(records, model)
            // call below writes into the existing response object instead of creating a new one.
            cfg.CreateMap<IEnumerable<PreProcessorDto>, PreProcessingSummaryResponse>()
                .ConvertUsing((processors, summary, ctx) =>
                {
                    summary.Items = ctx.Mapper.Map<IEnumerable<PreProcessor>>(processors);
                    return summary;
                });
            // CanRetry is left unmapped, so every mapped job keeps its default value there.
            cfg.CreateMap<PreProcessorJobDto, PreProcessingJob>()
                .ForMember(job => job.CanRetry, expression => expression.Ignore());
        }).CreateMapper();
        _settings = settings;
    }

    public async Task<PreProcessingSummaryResponse> Handle(ItemPreProcessingSummaryRequest message, CancellationToken cancellationToken)
    {
        // Throws before any run is read when the caller may not view the item's queue.
        await guardQueue(message.ItemId);
        
        var query = _readModel.PreProcessors
            .Where(p => p.Item.Id == message.ItemId)
            .Include(dto => dto.Item).ThenInclude(dto => dto.File)
            .Include(dto => dto.Item).ThenInclude(dto => dto.Queue)
            .Include(dto => dto.Stages).ThenInclude(dto => dto.Jobs)
            .OrderByDescending(dto => dto.Finished);
        // Page is 1-based: Page 3 with PageSize 20 skips 40 rows and takes the next 20.
        var records = await query.Skip(message.PageSize * (message.Page - 1))
            .Take(message.PageSize).ToListAsync(cancellationToken);
        var model =
            new PreProcessingSummaryResponse();
        _mapper.Map(records, model);

        // Counted on a separate query over all of the item's runs, so the total ignores paging; 45
        // runs at PageSize 20 give TotalPages = ceil(2.25) = 3.
        model.TotalPreProcessors = await _readModel.PreProcessors.Where(p => p.Item.Id == message.ItemId).LongCountAsync(cancellationToken);
        model.TotalPages = (long)Math.Ceiling((double)model.TotalPreProcessors / message.PageSize);
        
        foreach (var processor in model.Items)
        {
            // Stages with no Timestamp are treated as DateTimeOffset.MaxValue and so sort after
            // every timestamped stage.
            processor.Stages = processor.Stages.OrderBy(y => y.Timestamp ?? DateTimeOffset.MaxValue);
        }

        // Ensure stages have the latest correct name, as that can change post pre-processing.
        foreach (var stageGroup in model.Items.SelectMany(y => y.Stages).GroupBy(y => y.StageId))
        {
            // Takes the first stage with the same id across all RIA pages in the settings; when
            // none matches, Name is set to null, replacing the name mapped from the read model.
            var stage = _settings.AppPages.Where(y => y is Administration.Infrastructure.Models.Pages.RIAPage)
                .Cast<Administration.Infrastructure.Models.Pages.RIAPage>()
                .SelectMany(y => y.PreProcessing.Stages).Where(y => y.Id == stageGroup.Key).FirstOrDefault();
            foreach (var entity in stageGroup)
            {
                entity.Name = stage?.Name;
            }
        }
        
        return model;
    }

    // Written for the build: IndexingProcessingController.GetPreProcessingSummary sends PreProcessingSummaryRequest and
    // nothing handled it. The queue's pre-processor runs (one run where PreProcessorId names it), filtered, sorted and
    // paged as ProcessingSummaryRequestHandler does a queue's processors, mapped as an item's runs are above, with the
    // queue and its page; refused where the caller may not view the queue.
    public async Task<PreProcessingSummaryResponse> Handle(PreProcessingSummaryRequest message, CancellationToken cancellationToken)
    {
        // A refusal raises the same QueueNotFoundException as a missing queue at the lookup below,
        // so the caller sees both cases alike.
        if (!_permissions.Authorize(_user, IndexingResource.ForQueue(message.QueueId), IndexingOperations.Queue.View))
        {
            throw new QueueNotFoundException(message.QueueId);
        }

        var query = filter(message, _readModel.PreProcessors.AsNoTracking().Where(p => p.Queue.Id == message.QueueId));
        // Counted after filtering but before sorting and paging, so TotalPreProcessors is the
        // number of runs matching the filter, not the size of this page.
        var total = await query.LongCountAsync(cancellationToken);

        var runs = sort(message, query
                .Include(dto => dto.Item).ThenInclude(dto => dto.File)
                .Include(dto => dto.Item).ThenInclude(dto => dto.Queue)
                .Include(dto => dto.Stages).ThenInclude(dto => dto.Jobs));
        // When a single run is requested the page window is not applied, so that run is returned
        // whatever Page and PageSize hold; TotalPages is still computed from the filtered total.
        if (!message.PreProcessorId.HasValue)
        {
            runs = runs.Skip(message.PageSize * (message.Page - 1)).Take(message.PageSize);
        }

        var queue = await _readModel.Queues.FindAsync(new object[] { message.QueueId }, cancellationToken)
                    ?? throw new QueueNotFoundException(message.QueueId);
        // page is null when no app page has the queue's type; type and the type's Name and Type
        // then become null, Default false, and CanManage false.
        var page = _pageManagement.GetPages().GetPageWithQueueType(queue.TypeId);
        var type = page?.QueueTypes.FirstOrDefault(t => t.Id == queue.TypeId);

        var model = new PreProcessingSummaryResponse
        {
            Items = _mapper.Map<List<PreProcessor>>(await runs.ToListAsync(cancellationToken)),
            TotalPreProcessors = total,
            TotalPages = (long)Math.Ceiling((double)total / message.PageSize),
            Queue = new QueueModel
            {
                Id = queue.Id,
                Name = QueueService.GetQueueName(queue, type),
                Type = new Models.QueueTypeModel { Id = queue.TypeId, Name = type?.Name, Default = type?.Default ?? false, Type = type?.ResolveType() }
            },
            Page = _mapper.Map<PageModel>(page),
            CanManage = page != null && _permissions.Authorize(_user, IndexingResource.ForPage(page.Id), IndexingOperations.Page.Manage)
        };

        foreach (var processor in model.Items)
        {
            processor.Stages = processor.Stages.OrderBy(y => y.Timestamp ?? DateTimeOffset.MaxValue);
        }

        return model;
    }

    /// <summary>
    /// Both conditions apply together: a PreProcessorId narrows the query to that one run, and a
    /// FilterStatus narrows it further to runs in that status.
    /// </summary>
    private static IQueryable<PreProcessorDto> filter(PreProcessingSummaryRequest request, IQueryable<PreProcessorDto> query)
    {
        if (request.PreProcessorId.HasValue)
        {
            query = query.Where(p => p.Id == request.PreProcessorId);
        }

        if (request.Filter?.FilterStatus is { } status)
        {
            // The request's status is converted through its integer value, so the two status enums
            // must use matching numbers for the filter to select the intended runs.
            var filterStatus = (PreProcessingStatus)(int)status;
            query = query.Where(p => p.Status == filterStatus);
        }

        return query;
    }

    private static IQueryable<PreProcessorDto> sort(PreProcessingSummaryRequest request, IQueryable<PreProcessorDto> query)
    {
        // Descending unless Sort.Descending is explicitly false, so a missing filter, sort or flag
        // sorts descending.
        var descending = request.Filter?.Sort?.Descending is not false;
        // By is compared case-sensitively against four keys; null or any other value falls back to
        // newest Started first and ignores the Descending flag. Example: By "status" with
        // Descending false sorts by Status ascending.
        return request.Filter?.Sort?.By switch
        {
            "item" => descending ? query.OrderByDescending(y => y.Item.File.Name) : query.OrderBy(y => y.Item.File.Name),
            "status" => descending ? query.OrderByDescending(y => y.Status) : query.OrderBy(y => y.Status),
            "completed" => descending ? query.OrderByDescending(y => y.Finished) : query.OrderBy(y => y.Finished),
            "started" => descending ? query.OrderByDescending(y => y.Started) : query.OrderBy(y => y.Started),
            _ => query.OrderByDescending(y => y.Started)
        };
    }

    /// <summary>
    /// Resolves the item's queue id from the read model and checks view permission on it, with the
    /// operation passed as a literal URI string rather than an IndexingOperations member.
    /// </summary>
    private async Task guardQueue(Guid? itemId)
    {
        // When no item matches, FirstOrDefaultAsync yields the default of QueueId, and the
        // permission check runs on that value.
        var queueId = await _readModel.Items
            .Where(y => y.Id == itemId)
            .Select(y => y.QueueId)
            .FirstOrDefaultAsync();

        if (!_permissions.Authorize(_user, IndexingResource.ForQueue(queueId),
                 "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
        {
            // A refusal is reported as an item that cannot be found.
            throw new InvalidOperationException("Unable to find item");
        }
    }
}
