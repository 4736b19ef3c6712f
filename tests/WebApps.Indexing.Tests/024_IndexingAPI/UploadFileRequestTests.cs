/*
 * Drives file uploads through the API's upload handler, which upload reaches by reflection and
 * builds by hand on each call. A QueueService is built alongside it over the same request scope.
 * The store needs no extra services here: settings hold a single page whose Invoices shared queue
 * type is marked Default, and tests open queues by command before uploading. The first two tests
 * check which queue receives the new item, and the third checks that a refused reactivation leaves
 * the stored file untouched. After the upload, results are read from the read model and the file
 * store.
 */
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using WebApps.Indexing.Tests.Import;
using Claim = System.Security.Claims.Claim;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// An upload to an indexing page through the API's upload handler (internal to 024, so reached by reflection) and
/// 056's queue service: the page's default shared queue is found and the file becomes an item in it; an upload that
/// reactivates an indexed item into a queue that does not accept it changes nothing.
/// </summary>
public class UploadFileRequestTests : IDisposable
{
    private readonly IndexingStore _store = new();
    private readonly SettingsModel _settings = new();
    /// <summary>
    /// Default = true marks Invoices as the page's default type. The second test adds a type that
    /// is not default and opens a default queue only for that type.
    /// </summary>
    private readonly SharedQueue _invoices = new() { Name = "Invoices", Default = true };

    public UploadFileRequestTests()
    {
        var page = new RIAPage { Id = "idx", Name = "Indexing", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.Queues.Add(_invoices);
        _settings.AppPages.Add(page);
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_file_uploaded_to_a_page_becomes_an_item_in_the_pages_default_shared_queue()
    {
        // DefaultName makes this the type's default queue, the one an upload that targets only the
        // page is expected to land in.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(
            new SharedQueueType { Id = _invoices.Id, Name = "Invoices" }, OpenSharedQueueConfiguration.DefaultName)));
        await _store.Project();

        UploadItemResponseModel response = null;
        // The upload runs inside WhileProjecting, and the read model is queried right after with
        // no separate Project call. That later read relies on the upload's events having been
        // projected by then.
        await _store.WhileProjecting(async () => response = await upload(new PostCreateUploadRequestModel
        {
            Target = new UploadTarget { PageId = "idx" },
            Filename = "invoice.pdf",
            Metadata = Array.Empty<PriraTor.WebApps.API.Contracts.Shared.Metadata.MetadataItemModel>()
        }, new byte[] { 1, 2, 3, 4 }));

        Assert.True(response.Success);
        using var scope = _store.Services.CreateScope();
        // Include loads the item together with its file. The size is then checked against the file
        // store itself, where 4 is the number of bytes uploaded.
        var item = await scope.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking()
            .Include(i => i.File).SingleAsync(i => i.Id == response.ItemId);
        Assert.Equal(queue, item.QueueId);
        Assert.Equal("invoice.pdf", item.File.Name);
        Assert.Equal(4, scope.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(item.File.Id).Subject.Length);
    }

    [Fact]
    public async Task A_file_uploaded_to_a_page_whose_default_type_has_no_default_queue_goes_to_another_types_default_queue()
    {
        var claims = new SharedQueue { Name = "Claims" };
        ((RIAPage)_settings.AppPages.Single()).Queues.Add(claims);
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(
            new SharedQueueType { Id = claims.Id, Name = "Claims" }, OpenSharedQueueConfiguration.DefaultName)));
        await _store.Project();

        UploadItemResponseModel response = null;
        await _store.WhileProjecting(async () => response = await upload(new PostCreateUploadRequestModel
        {
            Target = new UploadTarget { PageId = "idx" },
            Filename = "claim.pdf",
            Metadata = Array.Empty<PriraTor.WebApps.API.Contracts.Shared.Metadata.MetadataItemModel>()
        }, new byte[] { 1, 2 }));

        using var scope = _store.Services.CreateScope();
        Assert.Equal(queue, (await scope.ServiceProvider.GetRequiredService<IndexingReadContext>().Items.AsNoTracking()
            .SingleAsync(i => i.Id == response.ItemId)).QueueId);
    }

    [Fact]
    public async Task Reactivating_an_indexed_item_into_a_closed_queue_is_refused_and_leaves_its_file_as_it_was()
    {
        var type = new SharedQueueType { Id = _invoices.Id, Name = "Invoices" };
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(type, OpenSharedQueueConfiguration.DefaultName)));
        var closed = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(type, "Archive")));
        // Two queues of the same type: the default one holds the item, and Archive is closed
        // before the upload targets it.
        await _store.Send(new CloseQueueCommand(closed));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1, 2, 3 });
        var item = await _store.Send(new PriraTor.WebApps.Indexing.Domain.Commands.Item.CreateItemCommand("importer", queue, file, "invoice.pdf", 3));
        await _store.Send(new PriraTor.WebApps.Indexing.Domain.Commands.Item.EnqueueItemCommand(item));
        // The item is dequeued and marked indexed directly on the aggregate and then committed, so
        // it is an indexed item when the reactivating upload arrives.
        using (var scope = _store.Services.CreateScope())
        {
            var repository = scope.ServiceProvider.GetRequiredService<IRepository<IDomainEvent>>();
            var indexed = repository.Get<PriraTor.WebApps.Indexing.Domain.Item.Item>(item);
            indexed.Dequeue();
            indexed.Indexed("alice");
            await repository.UnitOfWork.Commit(CancellationToken.None);
        }
        await _store.Project();

        // The target names the item and the closed queue. The replacement has a different name and
        // five bytes, so any change to the stored file would show up in the name or length check.
        var refused = await Assert.ThrowsAsync<InvalidOperationException>(() => upload(new PostCreateUploadRequestModel
        {
            Target = new UploadTarget { ItemId = item, QueueId = closed },
            Filename = "replacement.pdf",
            Metadata = Array.Empty<PriraTor.WebApps.API.Contracts.Shared.Metadata.MetadataItemModel>()
        }, new byte[] { 9, 9, 9, 9, 9 }));

        // The message is checked exactly. The file is then read back from the store to show that
        // its original name and 3 bytes survived.
        Assert.Equal("Queue is not open, and accepting items", refused.Message);
        using var files = _store.Services.CreateScope();
        var stored = files.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file);
        Assert.Equal(("invoice.pdf", 3L), (stored.Subject.Name, stored.Subject.Length));
    }

    private async Task<UploadItemResponseModel> upload(PostCreateUploadRequestModel payload, byte[] content)
    {
        using var scope = _store.Services.CreateScope();
        var services = scope.ServiceProvider;
        var user = principal();
        var pages = new LegacyPageManagementService(_settings);
        // FileCreation, the QueueService and the handler all share the scope's file repository,
        // mediator and read context, so they act on the same store.
        var files = new FileCreation(services.GetRequiredService<IFileStorageRepository>());
        var mediator = services.GetRequiredService<IMediator>();
        var read = services.GetRequiredService<IndexingReadContext>();
        // QueueViewers only allows viewing queues, and the ItemService works on the scope's event
        // repository.
        var queues = new QueueService(read, pages, new ItemService(services.GetRequiredService<IRepository<IDomainEvent>>()),
            services.GetRequiredService<IFileStorageRepository>(), mediator, NullLogger<QueueService>.Instance, new QueueViewers(), files);

        // UploadFileRequest and its handler are looked up by full name in the API assembly.
        // Passing true makes a missing type throw here instead of returning null.
        var api = typeof(PostCreateUploadRequestModel).Assembly;
        var requestType = api.GetType("PriraTor.WebApps.App.Indexing.API.Requests.UploadFileRequest", true);
        var handlerType = api.GetType("PriraTor.WebApps.App.Indexing.API.Requests.Handlers.UploadFileRequestHandler", true);
        // The arguments go to the handler's only constructor by position, so their order and count
        // must match it exactly. Two of them are passed as null, and the logger is resolved as an
        // ILogger of the handler type.
        var handler = handlerType.GetConstructors().Single().Invoke(new object[]
        {
            read, mediator, queues, files, null, null,
            services.GetRequiredService(typeof(Microsoft.Extensions.Logging.ILogger<>).MakeGenericType(handlerType)),
            user, pages, services.GetRequiredService<IFileStorageRepository>()
        });
        // The request is built from the payload, a memory stream over the content, and the same
        // principal that was handed to the handler.
        var request = Activator.CreateInstance(requestType, payload, new MemoryStream(content), user);
        // Handle is invoked by reflection, and its result is cast back to the task of
        // UploadItemResponseModel that the tests await.
        return await (Task<UploadItemResponseModel>)handlerType.GetMethod("Handle").Invoke(handler, new[] { request, CancellationToken.None });
    }

    /// <summary>
    /// Each call creates a new principal with a fixed name identifier. It is used both as the
    /// handler's user and on the request.
    /// </summary>
    private static IPrincipal principal() =>
        new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "test"));

    private class QueueViewers : IPermissionsService
    {
        /// <summary>
        /// Allows only the queue view operation, for any resource and principal.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => operation == IndexingOperations.Queue.View;

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
