/*
 * Returns one page of processor summaries for a single queue, or one processor when an id is
 * given, together with counts, queue details and the indexing page model. Handle checks the
 * caller's view permission first, then filters, sorts and pages a query over the processor read
 * model, and counts the same filtered set separately. The queue's type selects the indexing page,
 * which gives the queue name, the page model and its move group. Mapped processors are then filled
 * in with their action configuration, and each one's stages and jobs are put in order.
 */
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Processing;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing;
using PriraTor.WebApps.Indexing.Domain;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util.Enumerable;
using ProcessorV2Status = PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status;
using PriraTor.WebApps.Authorization.PermissionService;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Processing.Handlers
{
    internal class ProcessingSummaryHandler : IRequestHandler<ProcessingSummaryRequest, ProcessingSummaryResponse>
    {
        /// <summary>
        /// Built once and shared by all instances. An item without a file is named by its id.
        /// Action is created holding only the id, and Handle fills in the rest later.
        /// </summary>
        private static readonly IMapper Mapper = new MapperConfiguration(cfg =>
        {
            cfg.CreateMap<ProcessorV2Dto, ProcessingSummaryItemModel>()
               .ForMember(model => model.Name, expression => expression.MapFrom((dto, model) => dto.Item.File?.Name ?? dto.Item.Id.ToString()))
               .ForMember(model => model.Action, expression => expression.MapFrom((v2Dto, model) => new ProcessingSummaryActionModel { Id = v2Dto.ActionId}));

            // MemberList.None and the ignored Id let a configuration be mapped onto an existing
            // action model without replacing the id taken from the processor.
            cfg.CreateMap<IActionConfiguration, ProcessingSummaryActionModel>(MemberList.None).ForMember(model => model.Id, expression => expression.Ignore());
            cfg.CreateMap<IActionDisplay, ProcessingSummaryActionModel>();

            cfg.CreateMap<QueueDto, QueueModel>();

            cfg.CreateMap<IIndexingPage, PageModel>().ConvertUsing<PageModelConverter>();

            cfg.CreateMap<ProcessorV2StageDto, ProcessingSummaryItemStageModel>()
               .ForMember(model => model.Id, expression => expression.MapFrom(dto => dto.StageId));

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

        public ProcessingSummaryHandler(
            IndexingReadContext readModel,
            IPageManagementService pageManagement,
            IFileStorageRepository files,
            IPermissionsService permissions,
            IPrincipal user,
            IActionLocator actionLocator)
        {
            _readModel = readModel;
            _pageManagement = pageManagement;
            _files = files;
            _permissions = permissions;
            _user = user;
            _actionLocator = actionLocator;
        }

        public async Task<ProcessingSummaryResponse> Handle(ProcessingSummaryRequest message, CancellationToken cancellationToken)
        {
            // guardQueue returns a faulted task, so a caller without permission gets
            // QueueNotFoundException before any query runs, the same as for a queue that does not
            // exist.
            await guardQueue(message.QueueId);

            IQueryable<ProcessorV2Dto> query = _readModel.ProcessorsV2.AsNoTracking()
                                  .Include(p => p.Item)
                                  .ThenInclude(i => i.Queue)
                                  .Include(dto => dto.Item).ThenInclude(dto => dto.File)
                                  .Include(dto => dto.Stages).ThenInclude(dto => dto.Jobs);

            // Filtering runs before sorting. The filter also limits the query to ProcessorId when
            // one is given.
            query = filterQuery(message, query);
            query = sortQuery(message, query);

            // Pages are numbered from 1: page 3 with size 20 skips 40 rows and takes 20. A
            // single-processor request is not paged.
            if (message.ProcessorId.HasValue)
                //return processor by id
                query = query.Where(p => p.Id == message.ProcessorId && p.Queue.Id == message.QueueId);
            else
                query = query.Where(dto => dto.Queue.Id == message.QueueId).Skip(message.PageSize * (message.Page - 1)).Take(message.PageSize);

            var processors = await query.ToListAsync(cancellationToken);

            // Gets the same filter but no paging, so the total counts every match. With
            // ProcessorId set, the total is 0 or 1.
            var countQuery = _readModel.ProcessorsV2.AsNoTracking()
                                       .Where(p => p.Queue.Id == message.QueueId);

            countQuery = filterQuery(message, countQuery);
            var processorsCount = await countQuery.LongCountAsync(cancellationToken);
            var queue = await _readModel.Queues.FindAsync(message.QueueId);
            // The first indexing page that declares the queue's type supplies both the page model
            // and the queue type used for the name.
            var page = _pageManagement.GetPages().OfType<IIndexingPage>()
                                      .FirstOrDefault(p => p.QueueTypes.Any(type => type.Id == queue.TypeId));
            var queueType = page?.QueueTypes.FirstOrDefault(q => q.Id == queue.TypeId);
            var queueName = QueueService.GetQueueName(queue, queueType);

            var itemModels = Mapper.Map<ProcessingSummaryItemModel[]>(processors);
            // Each distinct action id is looked up once. Ids the locator cannot resolve are
            // dropped by NonNull.
            var actions = processors.Select(v2Dto => v2Dto.ActionId)
                                    .Distinct()
                                    .Select(guid => _actionLocator.For(guid))
                                    .NonNull()
                                    .ToDictionary(configuration => configuration.Id, configuration => configuration);

            foreach (var groupedAction in itemModels.GroupBy(i => i.Action.Id))
            {
                // Items whose action cannot be resolved keep only the action id, and their stages
                // and jobs stay in mapped order.
                if (!actions.TryGetValue(groupedAction.Key, out var action))
                    continue;

                foreach (var itemModel in groupedAction)
                {
                    // Display values are mapped after the configuration, so they overwrite it. The
                    // name then uses the display name when it is set and the configuration name
                    // otherwise.
                    Mapper.Map(action, itemModel.Action);
                    Mapper.Map(action.Display, itemModel.Action);
                    itemModel.Action.Name = action.Display.Name ?? action.Name;
                    itemModel.Stages = itemModel.Stages.OrderBy(y => y.Order).ToArray();

                    foreach (var stageModel in itemModel.Stages)
                    {
                        // Jobs in each stage are ordered by start time, and stages by their Order
                        // value.
                        stageModel.Jobs = stageModel.Jobs.OrderBy(y => y.Started).ToArray();

                        var stage = action.Stages.FirstOrDefault(s => s.Id == stageModel.Id);

                        // The loop stops at the first stage model with no matching configured
                        // stage, so later stages are left without a name or type.
                        if (stage == null)
                            break;

                        stageModel.Name = stage.Name;
                        // Type is the runtime class name of the configured stage object.
                        stageModel.Type = stage.GetType().Name;
                    }
                }
            }

            // TotalPages rounds up: 45 processors with page size 20 gives 3, and 0 processors
            // gives 0.
            var model = new ProcessingSummaryResponse
            {
                Processors = itemModels,
                PageNumber = message.Page,
                TotalPages = (long) Math.Ceiling(processorsCount / (double) message.PageSize),
                TotalProcessors = processorsCount,
                Queue = new QueueModel
                {
                    Id = queue.Id,
                    Name = queueName,
                    Type = queueType == null ? null : new QueueTypeModel
                    {
                        Id = queueType.Id,
                        Default = queueType.Default,
                        Name = queueType.Name,
                        Type = queueType.ResolveType()
                    }
                },
                Page = page == null ? null : Mapper.Map<PageModel>(page)
            };

            // model.Page is null whenever page is null, and buildMoveGroups returns before using
            // it in that case.
            buildMoveGroups(page, model.Page);

            return model;
        }

        private void buildMoveGroups(IIndexingPage page, PageModel model)
        {
            // A missing page or a page with no group gets no move targets, so the model's group stays unset.
            if (page?.Group == null)
                return;

            // Members are the managed pages whose id is listed in the group, in the order GetPages
            // returns them.
            model.Group = new GroupModel
            {
                CanMoveItems = page.Group.Enabled,
                ControlName = page.Group.ControlName,
                Members = Mapper.Map<GroupMemberModel[]>(_pageManagement.GetPages()
                                                                         .Where(p => page.Group.Pages.Any(s => s == p.Id)))
            };
        }

        private Task guardQueue(Guid queueId)
        {
            // Checks the user against this queue's resource for the queue view operation.
            if (!_permissions.Authorize(_user, IndexingResource.ForQueue(queueId), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"))
                return Task.FromException(new QueueNotFoundException(queueId));

            return Task.CompletedTask;
        }


        private IQueryable<ProcessorV2Dto> filterQuery(ProcessingSummaryRequest request, IQueryable<ProcessorV2Dto> query)
        {
            // Without a filter, only the queue and paging conditions apply. In that case a
            // ProcessorId is still applied by Handle.
            if (request.Filter == null)
                return query;

            if (request.Filter.FilterStatus.HasValue)
            {
                // Converts the request's status value to the domain processor status before
                // comparing it.
                var filterStatus = Mapper.Map<ProcessorV2Status>(request.Filter.FilterStatus);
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
            // When no sort key is given, the newest processors come first.
            if (request.Filter?.Sort == null || string.IsNullOrEmpty(request.Filter.Sort.By))
                return query.OrderByDescending(y => y.Started);

            var unMappedTypes = request.Filter.Sort;

            // Keys are matched exactly as written. An unknown key returns the query with no
            // ordering, so the order of rows across pages is left to the database.
            switch (unMappedTypes.By)
            {
                case "item":
                    // Sorts by file name, which is the same field the model's Name shows when a
                    // file exists.
                    return unMappedTypes.Descending ? query.OrderByDescending(y => y.Item.File.Name) : query.OrderBy(y => y.Item.File.Name);

                case "started":
                    return unMappedTypes.Descending ? query.OrderByDescending(y => y.Started) : query.OrderBy(y => y.Started);

                case "status":
                    return unMappedTypes.Descending ? query.OrderByDescending(y => y.Status) : query.OrderBy(y => y.Status);

                case "completed":
                    return unMappedTypes.Descending ? query.OrderByDescending(y => y.Finished) : query.OrderBy(y => y.Finished);

                default:
                    return query;
            }
        }
    }
}
