/*
 * Drives the monitoring API's file information handler against a real indexing store. A queue and
 * an enqueued item with a stored file are created and projected, then a monitoring page is set up
 * with two indexing observees, only one of which allows downloads. The node the handler receives
 * is the Base64 of a JSON object naming the item, queue and queue type. Each request is wrapped so
 * that a fault becomes a value. One test then compares the success case with two refusals: the
 * download-disabled observee, and a user whose entry has level None.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Monitoring;
using PriraTor.WebApps.App.Monitoring.API.Requests;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Monitoring.Query;
using PriraTor.WebApps.Monitoring.Query.Indexing;
using PriraTor.WebApps.Util.Encoding;
using WebApps.Indexing.Tests.MonitoringAuthorization;
using IndexingObservee = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring.IndexingObservee;

namespace WebApps.Indexing.Tests.MonitoringAPI;

/// <summary>
/// The monitoring API's file information request (026) over the indexing monitor: the handler checks
/// the page's view permission (027) and the observee's download switch, then asks the observee's
/// query service (073) for the node: an item node names the item's stored file.
/// </summary>
public class GetFileInformationTests : IDisposable
{
    /// <summary>
    /// Shared by the test and the query service's scope. xUnit creates the class for each test and
    /// calls Dispose afterwards, which releases the store.
    /// </summary>
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    /// <summary>
    /// Ignores the observee it is given and returns a fresh query service from the factory on every
    /// lookup. Both observees therefore read the same read model, so only their download switch can
    /// make their results differ.
    /// </summary>
    private sealed class Resolver : IObserveeQueryResolver
    {
        private readonly Func<IObserveeQueryService> _service;
        public Resolver(Func<IObserveeQueryService> service) => _service = service;
        public IObserveeQueryService For(IObservee obs) => _service();
    }

    [Fact]
    public async Task A_viewer_gets_the_file_of_an_item_node_only_where_downloads_are_allowed()
    {
        var type = Guid.NewGuid();
        // The queue type id is kept because the node has to carry it.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = type })));
        var item = await _store.Send(new CreateItemCommand("importer", queue, await _store.StoreFile("invoice.pdf", new byte[] { 1 }), "invoice.pdf", 1));
        await _store.Send(new EnqueueItemCommand(item));
        // Projects the stored events into the read model that the query service reads, before any
        // request is made.
        await _store.Project();

        var open = new IndexingObservee { Id = Guid.NewGuid(), Name = "Indexing", AllowDownloadingFiles = true, PageId = "idx" };
        // AllowDownloadingFiles is left unset here; the test expects every request through this
        // observee to fail.
        var closed = new IndexingObservee { Id = Guid.NewGuid(), Name = "Indexing (no downloads)", PageId = "idx" };
        var page = new MTFPage { Id = "mon", Name = "Monitor", Observees = new Observee[] { open, closed } };
        page.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "alice", Permission = PermissionLevel.User });
        // An explicit None entry; the test expects this user to be refused even on the observee
        // that allows downloads.
        page.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "bob", Permission = PermissionLevel.None });
        var settings = new SettingsModel();
        settings.AppPages.Add(page);
        var encoding = new EncodingHelper();
        // The node is the three ids in "D" format (hyphenated, no braces), serialized as JSON and
        // then Base64-encoded by the helper.
        var node = encoding.ToBase64(JsonConvert.SerializeObject(new
        {
            ItemId = item.ToString("D"), QueueId = queue.ToString("D"), QueueTypeId = type.ToString("D")
        }));

        // The scope supplies the read context and the file repository. It must outlive every
        // handler call, because the resolver builds query services from it only when a lookup
        // happens.
        using var scope = _store.Services.CreateScope();
        var pages = new LegacyPageManagementService(settings);
        var handler = new GetFileInformation.Handler(
            new Resolver(() => new IndexingQueryService(scope.ServiceProvider.GetRequiredService<IndexingReadContext>(), encoding,
                pages, scope.ServiceProvider.GetRequiredService<IFileStorageRepository>())),
            MonitoringPagePermissionTests.Permissions(page), pages);
        // ContinueWith runs whatever the outcome, turning a faulted task into a result that
        // carries the exception, so awaiting a request never throws here.
        Task<FileNodeInformationResult> ask(Observee observee, string user) => handler.Handle(
            new GetFileInformation.Request("mon", observee.Id.ToString("D"), node,
                new System.Security.Claims.ClaimsPrincipal(new System.Security.Claims.ClaimsIdentity(
                    new[] { new System.Security.Claims.Claim(System.Security.Claims.ClaimTypes.Name, user) }, "test"))),
            CancellationToken.None).ContinueWith(t => new FileNodeInformationResult(t));

        var file = await ask(open, "alice");
        // The item resolves to the name its file was stored under, and the result echoes the
        // observee id that the request named.
        Assert.Equal(("invoice.pdf", open.Id.ToString("D")), (file.Info.Name, file.Info.ObserveeId));
        Assert.IsType<InvalidOperationException>((await ask(closed, "alice")).Error);
        Assert.IsType<InvalidOperationException>((await ask(open, "bob")).Error);
    }

    private sealed class FileNodeInformationResult
    {
        public FileNodeInformationResult(Task<PriraTor.WebApps.App.Monitoring.API.Models.FileNodeInformation> task)
        {
            // A faulted task wraps the handler's exception in an AggregateException; the inner
            // exception is kept so the test can check its type. Reading Result on a faulted task
            // would throw instead.
            if (task.IsFaulted) Error = task.Exception!.InnerException;
            else Info = task.Result;
        }

        public PriraTor.WebApps.App.Monitoring.API.Models.FileNodeInformation Info { get; }
        public Exception Error { get; }
    }
}
