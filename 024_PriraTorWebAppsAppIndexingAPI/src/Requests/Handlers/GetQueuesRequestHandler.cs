/*
 * Serves a MediatR request for indexing queues. It first builds a QueuesQuery whose queue types
 * are narrowed to the viewable types of the given page and to the requested type id, and sends it
 * through the mediator. The returned summaries are kept only where the current principal may view
 * the queue, optionally cleared of empty queues, sorted and mapped to models. The models are then
 * filled with type details from the matching page, optionally filtered by name, and paged. A
 * single static mapper is shared by every handler instance.
 */
using System.Security.Principal;
using AutoMapper;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Queries;
using PriraTor.WebApps.Indexing.ReadModel.Enums;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.Extensions.Logging;
using QueueStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class GetQueuesRequestHandler : IRequestHandler<GetQueuesRequest, GetQueuesResponse>
{
    /// <summary>
    /// Built once per process. Only the type id is mapped into the model's Type; buildModel fills
    /// in Name, Default and the type label afterwards.
    /// </summary>
    private static readonly IMapper Mapper = createMapper();

    private readonly IMediator _mediator;
    private readonly ILogger<GetQueuesRequestHandler> _logger;
    private readonly IPageManagementService _pageManagement;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    private static IMapper createMapper()
    {
        var config = new MapperConfiguration(expression =>
        {
            expression.CreateMap<IQueueSummary, IndexingQueueModel>()
                .ForMember(model => model.Type,
                    configurationExpression => configurationExpression.MapFrom(summary => new QueueTypeModel { Id = summary.TypeId }));
        });
        return config.CreateMapper();
    }
    
    public GetQueuesRequestHandler(IMediator mediator, 
        IPageManagementService pageManagement,
        IPermissionsService authz,
        IPrincipal user,
        ILogger<GetQueuesRequestHandler> logger)
    {
        _mediator = mediator;
        _pageManagement = pageManagement;
        _authz = authz;
        _user = user;
        _logger = logger;
    }
    
    public async Task<GetQueuesResponse> Handle(GetQueuesRequest request, CancellationToken cancellationToken)
    {
        var result = await getResults(request);
        return buildModel(request, result);
    }

    private Task<QueuesQueryResult> getResults(GetQueuesRequest request)
    {
        // A null Status is passed through as null, otherwise the requested statuses are converted
        // to read-model QueueStatus values by the shared mapper.
        var q = new QueuesQuery()
        {
            Types = getTypes(request),
            CalculateCounts = request.Parameters.IncludeCounts,
            CalculateDates = request.Parameters.IncludeDates, 
            Status = request.Parameters.Status == null ? null : Mapper.Map<QueueStatus[]>(request.Parameters.Status),
        };

        return _mediator.Send(q);
    }

    /// <summary>
    /// Returns null when neither PageId nor TypeId is given, so the query gets no type restriction.
    /// An unknown page yields an empty array rather than null. Example: page types {A, B} with
    /// TypeId B gives [B], and TypeId C gives [].
    /// </summary>
    private Guid[]? getTypes(GetQueuesRequest request)
    {
        IEnumerable<Guid>? pageTypes = null;

        if (!request.Parameters.PageId.IsNullOrWhitespace())
        {
            _logger.LogDebug("PageId {pageId} provided. Getting accessible page types for that page");
            pageTypes = getPageTypes(request.Parameters.PageId);
        }

        if (request.Parameters.TypeId != null)
        {
            var requestedIds = new[] { request.Parameters.TypeId.GetValueOrDefault() };
            pageTypes = pageTypes == null ? requestedIds : pageTypes.Intersect(requestedIds);
        }

        return pageTypes?.ToArray();
    }

    /// <summary>
    /// The authorization Where is deferred, so the per-type view checks run only when getTypes
    /// enumerates the result through Intersect or ToArray.
    /// </summary>
    private IEnumerable<Guid> getPageTypes(string pageId)
    {
        var page = _pageManagement.GetPages().GetPage<IIndexingPage>(pageId);

        if (page is null)
        {
            return [];
        }

        return page.QueueTypes.Select(t =>  t.Id).Where(id => _authz.Authorize(_user, IndexingResource.ForQueueType(id),
            "http://webapps.prirator.com/authorization/operations/indexing/queueType#view"));
    }

    private GetQueuesResponse buildModel(GetQueuesRequest request, QueuesQueryResult result)
    {
        // Offset is floored at 0. Limit defaults to 100 and is clamped to 0..100, so 250 becomes
        // 100 and -1 becomes 0.
        var offset = Math.Max(0, request.Parameters.Offset ?? 0);
        var limit = Math.Max(0, Math.Min(100, request.Parameters.Limit ?? 100));

        var accessible = result.Queues.Where(s => _authz.Authorize(_user, IndexingResource.ForQueue(s.Id), "http://webapps.prirator.com/authorization/operations/indexing/queue#view"));
        // The Empty flag keeps zero-count queues; without it only queues with Count > 0 survive.
        var queues = accessible.Where(summary => request.Parameters.Empty || summary.Count > 0).ToList();
        
        queues = order(queues, request).ToList();
        
        var models = Mapper.Map<IndexingQueueModel[]>(queues).ToList();

        // Type definitions come only from pages whose id equals PageId. Without a matching page
        // the dictionary is empty and models keep only their type ids. ToDictionary throws if
        // matched pages share a type id.
        var pages = _pageManagement.GetPages().OfType<IIndexingPage>().Where(p => p.Id == request.Parameters.PageId).ToList();
        var types = pages.SelectMany(page => page.QueueTypes).ToDictionary(t => t.Id, t => t);
        
        foreach (var queueType in models.Select(q => q.Type))
        {
            if (types.TryGetValue(queueType.Id, out var definition))
            {
                queueType.Name = definition.Name;
                queueType.Default = definition.Default;
                queueType.Type = getTypeName(definition);
            }
        }

        // The name match is a case-insensitive substring test done through ToLower on both sides.
        if (request.Parameters.Name != null)
        {
            var name = request.Parameters.Name.ToLower();

            var priority = types.Where(t => t.Value is SharedQueueType).ToList();
            var personal = types.Where(t => t.Value is PersonalQueueType).ToList();

            var filtered = new List<IndexingQueueModel>();

            foreach (var model in models)
            {
                if (request.Parameters.TypeId != null && model.Type.Id != request.Parameters.TypeId)
                {
                    continue;
                }
                
                // In friendly mode, queues whose type is not on the page are dropped. Shared types
                // match on "TypeName - QueueName", or on the type name alone for a queue named
                // "default". Example: type "Invoices" and queue "urgent" give "Invoices - urgent",
                // which matches "voices". Personal types match on the queue name.
                if (request.Parameters.FriendlyName)
                {
                    if (priority.Select(s => s.Key).Contains(model.Type.Id))
                    {
                        var effectiveName = $"{model.Type.Name} - {model.Name}";
                        if (model.Name == "default")
                        {
                            effectiveName = model.Type.Name;
                        }

                        if (effectiveName.ToLower().Contains(name))
                        {
                            filtered.Add(model);
                        }
                    }
                        
                    if (personal.Select(s => s.Key).Contains(model.Type.Id) && model.Name.ToLower().Contains(name))
                    {
                        filtered.Add(model);
                    }
                }
                else if (model.Name.ToLower().Contains(name))
                {
                    filtered.Add(model);
                }
            }

            models = filtered;
        }

        // An offset past the end resets to 0, so 5 models with offset 10 return the first page. An
        // offset equal to the count still yields no items.
        offset = models.Count() < offset ? 0 : offset;

        IEnumerable<IndexingQueueModel> items = models.Skip(offset);
        // A Limit of -1 skips Take and returns everything after the offset, while the response
        // still reports the clamped limit of 0.
        if (request.Parameters.Limit != -1)
        {
            items = items.Take(limit);
        }

        // Total counts models after permission, emptiness and name filtering but before paging.
        return new GetQueuesResponse
        {
            Offset = offset,
            Limit = limit,
            Total = models.Count(),
            Queues = items.ToArray(),
        };
    }

    /// <summary>
    /// The label comes from the static Type member of the concrete class. Other IQueueType
    /// implementations get "unknown".
    /// </summary>
    private string getTypeName(IQueueType value)
    {
        return value switch
        {
            PersonalQueueType => PersonalQueueType.Type,
            SharedQueueType => SharedQueueType.Type,
            _ => "unknown",
        };
    }
    
    
    /// <summary>
    /// An empty sort gives count descending. Otherwise the key is read after stripping leading '-'
    /// or '+', and unknown keys fall back to count. Only a leading '+' gives ascending, so "name"
    /// and "-name" both sort names descending. A missing Oldest sorts as the default DateTime.
    /// </summary>
    private IEnumerable<IQueueSummary> order(IEnumerable<IQueueSummary> accessible, GetQueuesRequest request)
    {
        var sort = request.Parameters.Sort;

        Func<IQueueSummary, object> selector = summary => summary.Count;
        
        if (sort.IsNullOrWhitespace())
        {
            // default order is count descending
            return accessible.OrderByDescending(summary => summary.Count);
        }

        switch (sort.TrimStart('-', '+'))
        {
            case "name":
                selector = summary => summary.Name;
                break;
            case "count":
                selector = summary => summary.Count;
                break;
            case "oldest":
                selector = summary => summary.Oldest.GetValueOrDefault();
                break;
        }
        
        // Descending is the default, so the '-' branch changes nothing.
        var descending = true;

        if (sort.StartsWith("-"))
        {
            descending = true;
        }
        else if (sort.StartsWith("+"))
        {
            descending = false;
        }
        
        if (!descending)
        {
            return accessible.OrderBy(selector);
        }

        return accessible.OrderByDescending(selector);
    }
    
}
