using System.Net;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelection;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using MediatR;
using Microsoft.EntityFrameworkCore;
using QueueStatus = PriraTor.WebApps.App.Indexing.API.Models.QueueStatus;
using ReadQueueStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.QueueStatus;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

/// <summary>
/// Written for the build: lists the queues of a page that a queue-selection frontend offers (the route dialog's
/// queues, beside <see cref="GetIndexingQueueFrontendPagesRequestHandler"/>'s pages).
/// </summary>
public class GetIndexingQueueFrontendQueuesRequestHandler(
    IPageManagementService pageManagement,
    IMediator mediator,
    IndexingReadContext read,
    IProfileService profiles
) : IRequestHandler<GetIndexingQueueFrontendQueuesRequest, IndexingQueueModel[]>
{
    public async Task<IndexingQueueModel[]> Handle(GetIndexingQueueFrontendQueuesRequest request,
        CancellationToken cancellationToken)
    {
        var query = request.Query ?? new QueueSelectionFrontendQueuesQuery();

        // The first indexing page whose actions contain a queue-selection frontend with the
        // requested id owns that frontend.
        var indexPage =
            pageManagement.GetPages().OfType<IIndexingPage>().FirstOrDefault(p =>
                p.Actions.Any(a => a.Frontends.OfType<QueueSelectionFrontend>().Any(f => f.Id == request.FrontendId)));

        if (indexPage == null)
            throw new HttpResponseException(HttpStatusCode.NotFound);

        var frontend = indexPage.Actions.SelectMany(a => a.Frontends)
            .OfType<QueueSelectionFrontend>()
            .First(f => f.Id == request.FrontendId);

        // Without a chosen page the frontend's default page is listed, else its own page.
        var pageId = string.IsNullOrWhiteSpace(query.PageId) ? frontend.DefaultPage ?? indexPage.Id : query.PageId;

        // Only a page the frontend offers (its pages endpoint's answer) has its queues listed.
        var offered = await mediator.Send(new GetIndexingQueueFrontendPagesRequest(request.FrontendId,
            new QueueSelectionFrontendPagesQuery { ItemId = query.ItemId, Metadata = query.Metadata }), cancellationToken);

        if (offered.All(p => p.Id != pageId))
            throw new HttpResponseException(HttpStatusCode.Forbidden);

        var page = pageManagement.GetPages().GetPage<IIndexingPage>(pageId);

        // Deleted queue types are dropped, so their queues are never offered.
        var types = page.QueueTypes.Where(t => !t.Deleted).ToDictionary(t => t.Id);
        var typeIds = types.Keys.ToArray();

        var current = await read.Items.Where(i => i.Id == query.ItemId).Select(i => (Guid?)i.QueueId).FirstOrDefaultAsync(cancellationToken);

        // Only open queues take items in; the item's own queue is left out.
        var queues = await read.Queues
            .Where(q => typeIds.Contains(q.TypeId) && q.Status == ReadQueueStatus.Open && q.Id != current)
            .ToListAsync(cancellationToken);

        // Personal queues are named by their owner's email; their friendly name is the owner's profile name.
        var owners = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
        if (query.FriendlyPersonalQueueNames)
        {
            var emails = queues.Where(q => types[q.TypeId] is PersonalQueueType).Select(q => q.Name).ToList();
            if (emails.Any())
            {
                foreach (var profile in (await profiles.GetSummaryFromEmail(emails)).Where(p => p.Email != null))
                    owners.TryAdd(profile.Email, profile.Name);
            }
        }

        var models = queues.Select(q => new IndexingQueueModel
        {
            Id = q.Id,
            Name = types[q.TypeId] is PersonalQueueType && q.Name != null && owners.TryGetValue(q.Name, out var owner) ? owner : q.Name,
            Status = QueueStatus.Open,
            Type = new QueueTypeModel
            {
                Id = q.TypeId,
                Name = types[q.TypeId].Name,
                Type = types[q.TypeId].ResolveType(),
                Default = types[q.TypeId].Default
            }
        });

        if (!string.IsNullOrWhiteSpace(query.Filter))
        {
            models = models.Where(m => (m.Name?.Contains(query.Filter, StringComparison.InvariantCultureIgnoreCase) ?? false)
                                       || (m.Type.Name?.Contains(query.Filter, StringComparison.InvariantCultureIgnoreCase) ?? false));
        }

        return models.ToArray();
    }
}
