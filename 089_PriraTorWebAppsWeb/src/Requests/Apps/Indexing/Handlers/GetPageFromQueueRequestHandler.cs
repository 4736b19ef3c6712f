/*
 * Finds the indexing page that serves a given queue. It first reads the queue's TypeId from the
 * indexing read model, then returns the first indexing page that lists that queue type.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Web.Requests.Apps.Indexing.Handlers;

public class GetPageFromQueueRequestHandler : IRequestHandler<GetPageFromQueueRequest, IPage>
{
    private readonly IPageManagementService _pageManagement;
    private readonly IndexingReadContext    _readModel;

    public GetPageFromQueueRequestHandler(IPageManagementService pageManagement,
        IndexingReadContext                                      readModel)
    {
        _pageManagement = pageManagement;
        _readModel      = readModel;
    }

    /// <summary>
    /// Returns null when no indexing page lists the queue's type.
    /// </summary>
    public async Task<IPage> Handle(GetPageFromQueueRequest request, CancellationToken cancellationToken)
    {
        var queueId = request.QueueId;
        // FirstOrDefaultAsync gives the default TypeId when no queue has this Id, and the page
        // search below then runs with that value.
        var typeId = await _readModel.Queues.Where(queue => queue.Id == queueId)
                                     .Select(dto => dto.TypeId)
                                     .FirstOrDefaultAsync();

        // Pages are filtered in memory in the order GetPages returns them, so if several indexing
        // pages list the same queue type, only the first one is returned.
        return _pageManagement.GetPages()
                              .OfType<IIndexingPage>()
                              .FirstOrDefault(p => p.QueueTypes.Any(t => t.Id == typeId));
    }
}
