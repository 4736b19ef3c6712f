/*
 * Builds the URL to send the user to after processing on an item completes. Handle checks that the
 * requested page exists and that the user may view it, then chooses the destination page and
 * queue. That is the request's own pair, or, when a source queue is given, the page that owns that
 * queue's type, checked again for view permission. A configured action redirect to the Pending or
 * List view takes precedence. Otherwise a page with auto-open asks for the next item in its
 * configured order and links to that item's Detail view, and it falls back to the queue list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Util;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.Indexing.ReadModel.Dtos;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers;

internal class ProcessCompletedHandler : IRequestHandler<ProcessCompleted, string>
{
    private readonly IUrlHelper _urlHelper;
    private readonly IPageManagementService _pageManagement;
    private readonly IPermissionsService _permissions;
    private readonly IndexingReadContext _readModel;
    private readonly IMediator _mediator;
    private readonly IPrincipal _user;
    private readonly IActionLocator _actionLocator;
    private readonly IIndexingSortCache  _sortCache;

    public ProcessCompletedHandler(IUrlHelper urlHelper, IPageManagementService pageManagement,
        IPermissionsService permissions, IndexingReadContext readModel, IMediator mediator, IPrincipal user, IActionLocator actionLocator, IIndexingSortCache sortCache)
    {
        _mediator = mediator;
        _user = user;
        _urlHelper = urlHelper;
        _pageManagement = pageManagement;
        _permissions = permissions;
        _readModel = readModel;
        _actionLocator = actionLocator;
        _sortCache = sortCache;
    }

    public async Task<string> Handle(ProcessCompleted message, CancellationToken cancellationToken)
    {
        await guard(message);

        var redirectToUri = await redirectToNextItemOrItemList(message, cancellationToken);
        return redirectToUri;
    }
    
    /// <summary>
    /// A missing page and a missing permission throw the same InvalidOperationException message, so
    /// callers cannot tell the two cases apart.
    /// </summary>
    private async Task guard(ProcessCompleted request)
    {
        var page = _pageManagement.GetPages().GetPage<IIndexingPage>(request.PageId);
        if (page is null)
            throw new InvalidOperationException("Cannot find page");
        
        if (!_permissions.Authorize(_user, IndexingResource.ForPage(page.Id),OperationList.IndexingPageView))
            throw  new InvalidOperationException("Cannot find page");
    }   
    private async Task<string> redirectToNextItemOrItemList(ProcessCompleted message,
        CancellationToken cancellationToken)
    {
        var destPageId = message.PageId;
        var destQueueId = message.QueueId;
        var userId = _user.GetUserId();
        
        // A null or empty source queue keeps the page and queue from the request.
        if (message.SourceQueueId is not null && message.SourceQueueId != Guid.Empty)
        {
            var destQueue = await _readModel.Queues.Where(q=>q.Id == message.SourceQueueId)
                .FirstOrDefaultAsync(cancellationToken);

            // First throws when no indexing page lists the source queue's type.
            var destPage = _pageManagement.GetPages().OfType<IIndexingPage>().First(p => p.QueueTypes.Any(t => t.Id == destQueue.TypeId));
            if (!_permissions.Authorize(_user, IndexingResource.ForPage(destPage.Id), OperationList.IndexingPageView))
                throw new InvalidOperationException("Cannot find page");
            destPageId = destPage.Id;
            destQueueId = destQueue.Id;
        }

        // An unknown action (null config), ActionRedirect.None or any value outside the switch
        // falls through to the auto-open logic.
        if (message.ActionId.HasValue)
        {
            var actionConfig = _actionLocator.For(message.ActionId.Value);
            
            if (actionConfig is not null && actionConfig.Redirect != ActionRedirect.None)
            {
                switch (actionConfig.Redirect)
                {
                    case ActionRedirect.Detail:
                        // The Detail redirect goes to the Pending action and carries the processor
                        // id along with the item.
                        return _urlHelper.Action("Pending", "Indexing", new { PageId=destPageId,QueueId=destQueueId, itemId=message.ItemId, message.Filter, message.ProcessorId }) !;
                    case ActionRedirect.List:
                        return  _urlHelper.Action("List", "Indexing", new { PageId = destPageId, queueId = destQueueId, message.Filter  })!;
                }
            }
        }

        
        
        // The page is looked up again because destPageId may now be the source page rather than
        // the page the guard checked.
        var page = _pageManagement.GetPages().GetPage<IIndexingPage>(destPageId);
        if (page.Display.Process.AutoOpenType != AutoOpenType.Off)
        {
            // The sort key gets a "-" prefix for descending and "+" for ascending, for example
            // "-size" for the largest item first; the request reads the column alone, so a
            // descending order asks for the previous item, which is looked up in descending order.
            var descending = page.Display.Process.AutoOpenOrder == AutoOpenOrder.Desending;
            var sortDir = descending ? "-" : "+";
            string? sortBy = null;
            // Any auto-open type other than these three leaves sortBy null, so the request uses
            // its default order.
            switch (page.Display.Process.AutoOpenType)
            {
                case  AutoOpenType.CreationDate:
                    sortBy = sortDir + "timestamp";
                    break;
                case AutoOpenType.Size:
                    sortBy = sortDir + "size";
                    break;
                case AutoOpenType.Name:
                    sortBy = sortDir + "name";
                    break;
            }


            // Finds the item after the current one in the auto-open order in the destination queue,
            // among the items still waiting with no processor running; a null sort override keeps
            // the default order.
            var nextItemId = await _mediator.Send(new GetNextItemIdByOrderRequest
                {
                    CurrentItemId = message.ItemId.Value,
                    Filter = message.Filter,
                    IsNext = !descending,
                    QueueId = destQueueId,
                    CheckNoRunningProcessors = true,
                    SortByOverride = sortBy
                },
                cancellationToken);


            // A null or empty id means no further item qualifies, so the code falls through to the
            // list.
            if (nextItemId is not null && nextItemId != Guid.Empty)
                return _urlHelper.Action("Detail", "Indexing",
                    new { PageId = destPageId, QueueId=destQueueId, itemId = nextItemId.Value.ToString("D"), Filter = message.Filter,  })!;

        }

        // Used when auto-open is off or no next item was found.
        return _urlHelper.Action("List", "Indexing", new { PageId = destPageId, queueId = destQueueId, message.Filter  })!;
    }
}
