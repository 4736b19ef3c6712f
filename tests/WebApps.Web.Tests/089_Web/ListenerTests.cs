using System.Security.Claims;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Metadata.Values;
using Microsoft.EntityFrameworkCore;

namespace WebApps.Web.Tests;

/// <summary>
/// The bus listeners the host joins: an imported document is counted in its queue and its thumbnail drawn (the count
/// and thumbnail listeners, the thumbnail rendering job), and a new queue clears the cached queue permissions (the
/// queue-creation listener), and the process-manager streamers the listeners drive end when the host stops.
/// </summary>
[Collection("Web app")]
public class ListenerTests(WebApp app)
{
    [Fact]
    public async Task A_document_imported_into_a_queue_is_counted_in_it_and_gets_a_thumbnail()
    {
        var typeId = Guid.NewGuid();
        var queueId = await pageWithQueue("listener-counts", typeId, ListDetailThumbnailSize.Small);
        var counts = root.Resolve<IIndexingCountCache>();
        // The page's counts are loaded (as its page list does), so the count cache follows its queues from here.
        Assert.Equal(0, await ((PriraTor.WebApps.Indexing.CountCache.IndexingCountCache)counts).CountForPage("listener-counts"));

        Guid fileId;
        await using (var scope = RunUsers.AdminScope(app))
        {
            var file = await scope.Resolve<IFileCreationFacade>().Create(new MemoryStream(new byte[] { 1, 2, 3, 4 }), "scan" + WebApp.TestThumbnailExtension,
                new MetadataCollection(), scope.Resolve<IHttpContextAccessor>().HttpContext!.User);
            fileId = file.Id;
            var mediator = scope.Resolve<IMediator>();
            // The page runs no pre-processing: the item's create manager puts it straight in its queue.
            await mediator.Send(new CreateItemCommand("admin", queueId, file.Id, "scan" + WebApp.TestThumbnailExtension, 4));
        }

        await WebApp.Until(() => Task.FromResult(counts.CountForQueue(queueId) == 1), "The item was never counted in its queue");
        // Once it is enqueued, the thumbnail listener asks for its thumbnail, which the rendering job draws.
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            return scope.Resolve<IFileStorageRepository>().Get(fileId).Artefacts
                .Any(a => a.Info.Type == PriraTor.WebApps.Bundle.Constants.MediaTypes.ThumbnailMediaType);
        }, "The document never got its thumbnail");
    }

    [Fact]
    public async Task A_new_queue_of_a_page_reaches_the_cached_queue_permissions()
    {
        var typeId = Guid.NewGuid();
        var first = await pageWithQueue("listener-queues", typeId, ListDetailThumbnailSize.None);
        var user = (ClaimsPrincipal)admin();
        var cache = root.Resolve<IIndexingPermissionCache>();
        Assert.Equal(new[] { first }, queuesOf(await cache.GetOrAddPermissions(user), typeId));

        Guid second;
        await using (var scope = root.BeginLifetimeScope())
        {
            var repository = scope.Resolve<IRepository<IDomainEvent>>();
            var queue = PriraTor.WebApps.Indexing.Domain.Queue.Queue.Create(typeId, "Second");
            repository.Add(queue);
            await repository.UnitOfWork.Commit(CancellationToken.None);
            second = queue.Id;
        }

        await WebApp.Until(async () => queuesOf(await cache.GetOrAddPermissions(user), typeId).Contains(second),
            "The cached permissions never held the new queue");
    }

    [Fact]
    public async Task The_process_manager_streamers_end_once_the_hosts_stop_cancels_them()
    {
        // The bus cancels its consumers' token when the host stops; a streamer that kept retrying held the stop.
        using var stopping = new CancellationTokenSource();
        stopping.Cancel();
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
            root.Resolve<PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.ProcessManagerStreamer>().Project(stopping.Token).WaitAsync(TimeSpan.FromSeconds(30)));
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() =>
            root.Resolve<PriraTor.WebApps.Forms.Process_Managers.FormsProcessManagerStreamer>().Project(stopping.Token).WaitAsync(TimeSpan.FromSeconds(30)));
    }

    [Fact]
    public async Task A_restart_of_the_process_managers_keeps_the_position_the_streamers_reached()
    {
        await using (var scope = root.BeginLifetimeScope())
        {
            var repository = scope.Resolve<IRepository<IDomainEvent>>();
            repository.Add(PriraTor.WebApps.Indexing.Domain.Queue.Queue.Create(Guid.NewGuid(), "Restart"));
            await repository.UnitOfWork.Commit(CancellationToken.None);
            var forms = scope.ResolveNamed<IRepository<IDomainEvent>>("forms");
            forms.Add(PriraTor.WebApps.Forms.Domain.Entities.Form.Create("restart", "tok-restart"));
            await forms.UnitOfWork.Commit(CancellationToken.None);
        }
        await root.Resolve<PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.ProcessManagerStreamer>().Project(CancellationToken.None);
        await root.Resolve<PriraTor.WebApps.Forms.Process_Managers.FormsProcessManagerStreamer>().Project(CancellationToken.None);
        var indexing = await position<PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.IIndexingManagerUnitOfWork>(u => u.GetLastHandled());
        var forms2 = await position<PriraTor.WebApps.Forms.Process_Managers.IFormsManagerUnitOfWork>(u => u.GetLastHandled());
        Assert.NotNull(indexing);
        Assert.NotNull(forms2);

        // The restart jobs save the unfinished managers in a unit of work of their own, which handles no events.
        await using (var scope = root.BeginLifetimeScope())
        {
            var unitOfWork = scope.Resolve<PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.IIndexingManagerUnitOfWork>();
            await unitOfWork.Begin();
            await unitOfWork.Commit();
        }
        await using (var scope = root.BeginLifetimeScope())
        {
            var unitOfWork = scope.Resolve<PriraTor.WebApps.Forms.Process_Managers.IFormsManagerUnitOfWork>();
            await unitOfWork.Begin();
            await unitOfWork.Commit();
        }

        Assert.Equal(indexing, await position<PriraTor.WebApps.Indexing.Infrastructure.ProcessManagers.IIndexingManagerUnitOfWork>(u => u.GetLastHandled()));
        Assert.Equal(forms2, await position<PriraTor.WebApps.Forms.Process_Managers.IFormsManagerUnitOfWork>(u => u.GetLastHandled()));
    }

    private async Task<Guid?> position<TUnitOfWork>(Func<TUnitOfWork, Task<Guid?>> read) where TUnitOfWork : PriraTor.WebApps.Common.Application.ProcessManagers.IManagerUnitOfWork, IDisposable
    {
        await using var scope = root.BeginLifetimeScope();
        using var unitOfWork = scope.Resolve<TUnitOfWork>();
        await unitOfWork.Begin();
        var position = await read(unitOfWork);
        await unitOfWork.Rollback();
        return position;
    }

    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();

    private static Guid[] queuesOf(IUserPermissions permissions, Guid typeId) => permissions.PagePermissions
        .SelectMany(p => p.QueueTypePermissions).Where(t => t.QueueTypeId == typeId).SelectMany(t => t.QueuePermissions)
        .Select(q => q.QueueId).Order().ToArray();

    /// <summary>An indexing page with one shared queue type, and its default queue once the read model holds it.</summary>
    private async Task<Guid> pageWithQueue(string pageId, Guid typeId, ListDetailThumbnailSize thumbnails)
    {
        await using (var scope = RunUsers.AdminScope(app))
        {
            scope.Resolve<IPageService>().CreatePage(new RIAPage
            {
                Id = pageId, Name = pageId, Enabled = true, Actions = Array.Empty<CustomAction>(), ListContentThumbnailSize = thumbnails,
                Queues = { new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Id = typeId, Name = "Inbox", Default = true } },
                DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
            });
            // The user's queue permissions are cached before the page has its queue.
            await root.Resolve<IIndexingPermissionCache>().GetOrAddPermissions(admin());
            await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage(pageId);
        }

        Guid queueId = Guid.Empty;
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            queueId = await scope.Resolve<IndexingReadContext>().Queues.Where(q => q.TypeId == typeId).Select(q => q.Id).FirstOrDefaultAsync();
            return queueId != Guid.Empty;
        }, "The page's queue never reached the read model");
        // The queue-creation listener has handled the new queue once the cached permissions hold it (it then drops the
        // page's counts, which the callers load afresh).
        await WebApp.Until(async () => queuesOf(await root.Resolve<IIndexingPermissionCache>().GetOrAddPermissions(admin()), typeId).Contains(queueId),
            "The cached permissions never held the page's queue");
        await Task.Delay(500);
        return queueId;
    }

    private System.Security.Principal.IPrincipal admin()
    {
        RunUsers.Ensure(app, "admin", RunUsers.AdminPassword).GetAwaiter().GetResult();
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("admin", RunUsers.AdminPassword, out var principal));
        return principal;
    }
}
