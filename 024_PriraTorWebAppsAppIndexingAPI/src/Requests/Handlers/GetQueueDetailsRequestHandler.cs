// Written for the build: IndexingController.GetQueue and CreateQueueHandler send GetQueueDetailsRequest and nothing
// handled it. The queue from the read model (a queue the caller may not view is refused, as GetItemRequestHandler
// refuses an item), its type and page from the settings' indexing pages, as GetQueuesRequestHandler names them, and
// its item count.
using System.Net;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

/// <summary>
/// Queue details come from three sources: the queue row from the indexing read model, its page and
/// queue type from the configured pages, and a count of the queue's items.
/// </summary>
public class GetQueueDetailsRequestHandler : IRequestHandler<GetQueueDetailsRequest, QueueDetails>
{
    private readonly IndexingReadContext _readModel;
    private readonly IPageManagementService _pageManagement;
    private readonly IPermissionsService _authz;
    private readonly IPrincipal _user;

    public GetQueueDetailsRequestHandler(IndexingReadContext readModel, IPageManagementService pageManagement, IPermissionsService authz, IPrincipal user)
    {
        _readModel = readModel;
        _pageManagement = pageManagement;
        _authz = authz;
        _user = user;
    }

    public async Task<QueueDetails> Handle(GetQueueDetailsRequest request, CancellationToken cancellationToken)
    {
        // The lookup comes before the permission check. An unknown id gives NotFound with the id
        // in the message, while a known queue the user may not view throws
        // UnauthorizedAccessException.
        var queue = await _readModel.Queues.AsNoTracking().FirstOrDefaultAsync(q => q.Id == request.QueueId, cancellationToken)
                    ?? throw new HttpResponseException(HttpStatusCode.NotFound, $"Queue {request.QueueId} could not be found");

        if (!_authz.Authorize(_user, IndexingResource.ForQueue(queue.Id), IndexingOperations.Queue.View))
        {
            throw new UnauthorizedAccessException();
        }

        // Either value may be null. A queue type that no configured page lists leaves no page, and
        // then no type.
        var page = _pageManagement.GetPages().GetPageWithQueueType(queue.TypeId);
        var type = page?.QueueTypes.FirstOrDefault(t => t.Id == queue.TypeId);

        // Missing type data falls back to a null name, Default false and the type text unknown. A
        // missing page gives a null Page and a CanOverview of false, without asking the
        // permissions service. Items counts every item of the queue as a long.
        return new QueueDetails
        {
            Id = queue.Id,
            Name = queue.Name,
            Type = new QueueTypeModel
            {
                Id = queue.TypeId,
                Name = type?.Name,
                Default = type?.Default ?? false,
                Type = type switch
                {
                    PersonalQueueType => PersonalQueueType.Type,
                    SharedQueueType => SharedQueueType.Type,
                    _ => "unknown"
                }
            },
            Page = page == null ? null : new PageSummary { Id = page.Id, Name = page.Name, Type = "RIA" },
            Items = await _readModel.Items.LongCountAsync(item => item.QueueId == queue.Id, cancellationToken),
            CanOverview = page != null && _authz.Authorize(_user, IndexingResource.ForPage(page.Id), IndexingOperations.Page.Overview)
        };
    }
}
