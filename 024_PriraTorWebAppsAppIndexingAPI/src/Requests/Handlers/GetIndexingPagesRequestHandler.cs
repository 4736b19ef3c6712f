/*
 * Builds the list of indexing pages the current user may see, each with its non-closed queues.
 * Permissions come from a permission cache, pages from the page management service, queue rows
 * from the read-model database, and item counts from a count cache. A page is kept only if the
 * user has a permission entry for it. Its queues are then limited to the queue ids that entry
 * grants.
 */
using System.Security.Principal;


using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Util;

using MediatR;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

internal class GetIndexingPagesRequestHandler(
    IndexingReadContext context,
    IPageManagementService pageRepository,
    IPrincipal user,
    IIndexingPermissionCache indexingPermissionCache,
    ILogger<GetIndexingPagesRequestHandler> logger,
    IIndexingCountCache indexingCountCache)
    : IRequestHandler<GetIndexingPagesRequest, IndexingPageModel[]>
{
    public async Task<IndexingPageModel[]> Handle(GetIndexingPagesRequest request, CancellationToken cancellationToken)
    {
        logger.LogDebug("Loading indexing page for " + user.Identity.Name);

        // The same permission set drives both the page filter and each page's queue list below.
        var userPermissions = await indexingPermissionCache.GetOrAddPermissions(user, fromCacheOnly: false);

        var indexingPages = pageRepository.GetPages()
            .OfType<IIndexingPage>();

        // A supplied PageId narrows the result to that one page; otherwise every indexing page is
        // a candidate.
        if (!request.PageId.IsNullOrWhitespace())
            indexingPages =
                indexingPages.Where(p => p.Id == request.PageId);

        // Dropping pages with no matching permission entry means the FirstOrDefault inside the
        // loop finds an entry for every page that remains.
        indexingPages =
            indexingPages.Where(p =>
                userPermissions.PagePermissions.Any(perm => perm.PageId == p.Id));

        // Materializes the lazy filter chain once, so the permission lookups are not re-evaluated
        // during the loop.
        var pagesArray = indexingPages as IIndexingPage[] ?? indexingPages.ToArray();

        var results = new List<IndexingPageModel>();
        foreach (var page in pagesArray)
        {
            var pagePermission =
                userPermissions.PagePermissions.FirstOrDefault(p => p.PageId == page.Id);

            var userQueueIds =
                pagePermission.QueueTypePermissions.SelectMany(qt => qt.QueuePermissions.Select(q => q.QueueId))
                    .ToList();

            // This runs one database query per page, keeping only queues whose ids the user is
            // granted and whose status is not Closed, so Closed never reaches mapQueueStatus from
            // here.
            var queues =
                await context.Queues.AsNoTracking()
                    .Where(dto => userQueueIds.Contains(dto.Id)
                                  && dto.Status != WebApps.Indexing.ReadModel.Enums.QueueStatus.Closed)
                    .ToListAsync(cancellationToken);

            results.Add(new IndexingPageModel
            {
                Id = page?.Id.ToString(),
                Name = page?.Name,
                Queues = queues.Select(result =>
                {
                    // First throws if the page defines no queue type matching the row's TypeId.
                    // The page cannot be null here because OfType skips nulls.
                    var type = page!.QueueTypes.First(t => t.Id == result.TypeId);
                    return new IndexingQueueModel
                    {
                        Id = result.Id,
                        Name = result.Name,
                        Type = new QueueTypeModel
                        {
                            Id = type.Id,
                            Name = type.Name,
                            Type = type.ResolveType(),
                            Default = type.Default
                        },
                        Count = indexingCountCache.CountForQueue(result.Id),
                        Status = mapQueueStatus(result.Status)
                    };
                }).ToArray()
            });
        }

        logger.LogDebug("Loaded indexing page for " + user.Identity.Name);

        return results.ToArray();
    }


    /// <summary>
    /// Translates the read-model status to the API enum case by case; any value other than Open,
    /// Closed or Suspended throws ArgumentOutOfRangeException.
    /// </summary>
    private static QueueStatus mapQueueStatus(WebApps.Indexing.ReadModel.Enums.QueueStatus queueStatus)
    {
        return queueStatus switch
        {
            WebApps.Indexing.ReadModel.Enums.QueueStatus.Open => QueueStatus.Open,
            WebApps.Indexing.ReadModel.Enums.QueueStatus.Closed => QueueStatus.Closed,
            WebApps.Indexing.ReadModel.Enums.QueueStatus.Suspended => QueueStatus.Suspended,

            _ => throw new ArgumentOutOfRangeException(nameof(queueStatus), queueStatus, null)
        };
    }
}
