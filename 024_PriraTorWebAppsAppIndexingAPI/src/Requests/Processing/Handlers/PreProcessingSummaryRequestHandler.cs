// Written for the build: IndexingProcessingController.GetPreProcessingSummary sends PreProcessingSummaryRequest and
// nothing handled it. The queue's pre-processor runs (one run where PreProcessorId names it), filtered, sorted and
// paged as ProcessingSummaryRequestHandler does a queue's processors, mapped as ItemPreProcessingSummaryRequestHandler
// maps an item's runs, with the queue and its page; refused where the caller may not view the queue.
using System.Security.Principal;
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PreProcessingStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers;

internal class PreProcessingSummaryRequestHandler : IRequestHandler<PreProcessingSummaryRequest, PreProcessingSummaryResponse>
{
    private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
    {
        cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();
        cfg.CreateMap<PreProcessorStageDto, PreProcessingStage>()
            .ForMember(item => item.Timestamp, exp => exp.MapFrom(dto => dto.Jobs.Select(y => y.Started).Max()));
        cfg.CreateMap<PreProcessorDto, PreProcessor>()
            .ForMember(processor => processor.Name, expression => { expression.MapFrom(dto => dto.Item.File.Name); });
        cfg.CreateMap<ItemDto, PreProcessingItem>()
            .ForMember(item => item.QueueId, expression => expression.MapFrom(dto => dto.Queue.Id));
        cfg.CreateMap<QueueDto, QueueModel>();
        cfg.CreateMap<PreProcessorJobDto, PreProcessingJob>()
            .ForMember(job => job.CanRetry, expression => expression.Ignore());
    }).CreateMapper();

    private readonly IndexingReadContext _readModel;
    private readonly IPageManagementService _pageManagement;
    private readonly IPermissionsService _permissions;
    private readonly IPrincipal _user;

    public PreProcessingSummaryRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement,
        IPermissionsService permissions, IPrincipal user)
    {
        _readModel = readModel;
        _pageManagement = pageManagement;
        _permissions = permissions;
        _user = user;
    }

    public async Task<PreProcessingSummaryResponse> Handle(PreProcessingSummaryRequest message, CancellationToken cancellationToken)
    {
        if (!_permissions.Authorize(_user, IndexingResource.ForQueue(message.QueueId), IndexingOperations.Queue.View))
        {
            throw new QueueNotFoundException(message.QueueId);
        }

        var query = filter(message, _readModel.PreProcessors.AsNoTracking().Where(p => p.Queue.Id == message.QueueId));
        var total = await query.LongCountAsync(cancellationToken);

        var runs = sort(message, query
                .Include(dto => dto.Item).ThenInclude(dto => dto.File)
                .Include(dto => dto.Item).ThenInclude(dto => dto.Queue)
                .Include(dto => dto.Stages).ThenInclude(dto => dto.Jobs));
        if (!message.PreProcessorId.HasValue)
        {
            runs = runs.Skip(message.PageSize * (message.Page - 1)).Take(message.PageSize);
        }

        var queue = await _readModel.Queues.FindAsync(new object[] { message.QueueId }, cancellationToken)
                    ?? throw new QueueNotFoundException(message.QueueId);
        var page = _pageManagement.GetPages().GetPageWithQueueType(queue.TypeId);
        var type = page?.QueueTypes.FirstOrDefault(t => t.Id == queue.TypeId);

        var model = new PreProcessingSummaryResponse
        {
            Items = Mapper.Map<List<PreProcessor>>(await runs.ToListAsync(cancellationToken)),
            TotalPreProcessors = total,
            TotalPages = (long)Math.Ceiling((double)total / message.PageSize),
            Queue = new QueueModel
            {
                Id = queue.Id,
                Name = QueueService.GetQueueName(queue, type),
                Type = new QueueTypeModel { Id = queue.TypeId, Name = type?.Name, Default = type?.Default ?? false, Type = type?.ResolveType() }
            },
            Page = Mapper.Map<PageModel>(page),
            CanManage = page != null && _permissions.Authorize(_user, IndexingResource.ForPage(page.Id), IndexingOperations.Page.Manage)
        };

        foreach (var processor in model.Items)
        {
            processor.Stages = processor.Stages.OrderBy(y => y.Timestamp ?? DateTimeOffset.MaxValue);
        }

        return model;
    }

    private static IQueryable<PreProcessorDto> filter(PreProcessingSummaryRequest request, IQueryable<PreProcessorDto> query)
    {
        if (request.PreProcessorId.HasValue)
        {
            query = query.Where(p => p.Id == request.PreProcessorId);
        }

        if (request.Filter?.FilterStatus is { } status)
        {
            var filterStatus = (PreProcessingStatus)(int)status;
            query = query.Where(p => p.Status == filterStatus);
        }

        return query;
    }

    private static IQueryable<PreProcessorDto> sort(PreProcessingSummaryRequest request, IQueryable<PreProcessorDto> query)
    {
        var descending = request.Filter?.Sort?.Descending is not false;
        return request.Filter?.Sort?.By switch
        {
            "item" => descending ? query.OrderByDescending(y => y.Item.File.Name) : query.OrderBy(y => y.Item.File.Name),
            "status" => descending ? query.OrderByDescending(y => y.Status) : query.OrderBy(y => y.Status),
            "completed" => descending ? query.OrderByDescending(y => y.Finished) : query.OrderBy(y => y.Finished),
            "started" => descending ? query.OrderByDescending(y => y.Started) : query.OrderBy(y => y.Started),
            _ => query.OrderByDescending(y => y.Started)
        };
    }
}
