/*
 * Drives the claim handler against an IndexingStore. Commands go to the domain, and Project brings
 * the read model up to date, so a test projects before it reads state back. Each claim builds a
 * fresh scope and handler, together with a viewer stub that names who may view queues. The first
 * test shows that the domain refuses a second user's claim and lets the holder renew; the second
 * shows that a non-viewer gets NotFound and claims nothing.
 */
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's claim request, through its handler on the app's SQLite stores: the handler
/// reads the item from the read model and claims it with the domain's command.
/// </summary>
public class ClaimItemRequestTests : IDisposable
{
    /// <summary>
    /// Each test instance has one store, disposed along with it.
    /// </summary>
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task An_item_claimed_by_one_user_is_refused_to_another()
    {
        var item = await enqueuedItem();

        // The first claim by a viewer is not refused.
        Assert.False((await claim(item, "alice", "alice", "bob")).AlreadyClaimed);
        // Sent right after, before the read model shows the first claim, and again after.
        Assert.True((await claim(item, "bob", "alice", "bob")).AlreadyClaimed);
        // Once projected, the read model also shows the claim, and the answer stays the same.
        await _store.Project();
        Assert.True((await claim(item, "bob", "alice", "bob")).AlreadyClaimed);
        // The holder claiming again only renews the claim.
        Assert.False((await claim(item, "alice", "alice", "bob")).AlreadyClaimed);
        await _store.Project();
        // Renewing kept the holder, and the refused user never took the item.
        Assert.Equal("alice", claimedBy(item));
    }

    [Fact]
    public async Task A_user_who_may_not_view_the_queue_is_told_the_item_is_not_found_and_claims_nothing()
    {
        var item = await enqueuedItem();

        // A user not in the viewer list gets NotFound rather than a permission error.
        Assert.True((await claim(item, "mallory", "alice")).NotFound);
        await _store.Project();
        // After projection, the item is still unclaimed.
        Assert.Null(claimedBy(item));
    }

    /// <summary>
    /// Creates a shared queue, stores a three-byte file, then creates and enqueues an item for it.
    /// It projects so the handler's read model can find the item, and returns the item's id.
    /// </summary>
    private async Task<Guid> enqueuedItem()
    {
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = Guid.NewGuid(), Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1, 2, 3 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 3));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();
        return item;
    }

    private async Task<ClaimItemResponse> claim(Guid item, string user, params string[] viewers)
    {
        // Each call gets its own scope, so its read context and mediator are fresh and see the
        // latest projection.
        using var scope = _store.Services.CreateScope();
        var read = scope.ServiceProvider.GetRequiredService<IndexingReadContext>();
        var mediator = scope.ServiceProvider.GetRequiredService<IMediator>();
        // The keep-alive shares this scope's read context and mediator.
        var handler = new ClaimItemRequestHandler(read, new QueueViewers(viewers), mediator,
            new ClaimKeepAlive(read, mediator), NullLogger<ClaimItemRequestHandler>.Instance);
        return await handler.Handle(new ClaimItemRequest(item, principal(user)), CancellationToken.None);
    }

    private string claimedBy(Guid item)
    {
        using var scope = _store.Services.CreateScope();
        // The query runs without tracking and loads Claimed; the result is null when no one holds
        // the item.
        return scope.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking()
            .Include(i => i.Claimed).Single(i => i.Id == item).Claimed?.UserId;
    }

    private static IPrincipal principal(string user) =>
        new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, user) }, "test"));

    /// <summary>Lets the named users view every queue, and no one else anything.</summary>
    private class QueueViewers(string[] users) : IPermissionsService
    {
        /// <summary>
        /// Returns true only for Queue.View and a principal whose name identifier is in the list.
        /// The cast relies on the ClaimsPrincipal that principal builds.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) =>
            operation == IndexingOperations.Queue.View && users.Contains(((ClaimsPrincipal)principal).FindFirst(ClaimTypes.NameIdentifier)?.Value);

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
