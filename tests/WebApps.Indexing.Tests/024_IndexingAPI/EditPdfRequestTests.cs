/*
 * Sets up settings with one indexing page that has PDF editing on and holds a shared queue. The
 * indexing queue is created with that shared queue's id, so the item's queue belongs to the page.
 * Each test stores a file, creates and enqueues an item and projects. It then builds the editor
 * handler in a scope and sends one edit request. A Hooks mediator records the hook requests
 * instead of running them. Afterwards the stored file is reopened under the same id to show it was
 * changed in place.
 */
using Claim = System.Security.Claims.Claim;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Models.EditPdf;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.EditPdf;
using PriraTor.WebApps.App.Indexing.API.Requests.EditPdf.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's PDF editor, through its handler on the app's SQLite stores and the page settings: pages of
/// the item's stored PDF are rotated, moved and deleted in place, then the page's edit hook is asked for; an edit that
/// fails asks for none.
/// </summary>
public class EditPdfRequestTests : IDisposable
{
    /// <summary>
    /// Each test instance gets a fresh store, fresh settings and a fresh shared queue.
    /// </summary>
    private readonly IndexingStore _store = new();
    private readonly SettingsModel _settings = new();
    private readonly SharedQueue _invoices = new() { Name = "Invoices" };

    public EditPdfRequestTests()
    {
        // EditPdfEnabled turns the editor on for this page, and the page has no custom actions.
        var page = new RIAPage { Id = "idx", Name = "Indexing", EditPdfEnabled = true, Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.Queues.Add(_invoices);
        _settings.AppPages.Add(page);
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task Pages_are_rotated_moved_and_deleted_in_the_stored_file_and_the_edit_hook_is_asked_for()
    {
        // The queue type id is the page's shared queue id, which is what ties the item's queue to
        // the page.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = _invoices.Id, Name = "Invoices" }, "Inbox")));
        // Each page is told apart by its width: page n is 100 * n points wide.
        var file = await _store.StoreFile("scan.pdf", pdf(5));
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "scan.pdf", 1));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();

        // Collects the hook requests that the handler sends through its mediator.
        var hooks = new Hooks();
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            // Only queue viewing is allowed; the page settings come from _settings through the
            // page service.
            var handler = new EditPdfRequestHandler(services.GetRequiredService<IndexingReadContext>(), services.GetRequiredService<IFileStorageRepository>(),
                NullLogger<EditPdfRequestHandler>.Instance, hooks,
                new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "test")),
                null!, new System.IO.Abstractions.FileSystem(), null!, new QueueViewers(), new LegacyPageManagementService(_settings));
            // Page numbers refer to the original document, not to the pages left after earlier
            // steps. With widths 100 to 500: page 2 (200) is turned 90 degrees, page 5 (500) moves
            // to position 2 and page 4 (400) is removed. That leaves 100, 500, 200, 300.
            await handler.Handle(new EditPdfRequest(item, new EditPdfPayload
            {
                Modifications =
                {
                    new() { Action = { PdfModificationTypeModel.Rotate }, OriginalPageNumber = 2, RotateDegrees = 90 },
                    new() { Action = { PdfModificationTypeModel.Move }, OriginalPageNumber = 5, MoveTargetPageNumber = 2 },
                    new() { Action = { PdfModificationTypeModel.Delete }, OriginalPageNumber = 4 }
                }
            }), CancellationToken.None);
        }

        using (var scope = _store.Services.CreateScope())
        {
            // The file is read back under the same id in a new scope: the edit replaced the stored
            // content.
            using var content = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file).Subject.Open();
            using var edited = PdfReader.Open(content, PdfDocumentOpenMode.Import);
            // Each page gives its width in points, rounded, and its rotation; only the moved-along
            // page 2 carries 90.
            Assert.Equal(new[] { (100, 0), (500, 0), (200, 90), (300, 0) },
                edited.Pages.Cast<PdfPage>().Select(p => ((int)Math.Round(p.Width.Point), p.Rotate)));
        }
        // Exactly one hook request was sent, for this item and the EditPdf action.
        var hook = Assert.Single(hooks.Sent);
        Assert.Equal((item, HookActionType.EditPdf), (hook.ItemId, hook.Action));
    }

    [Fact]
    public async Task An_edit_that_fails_asks_for_no_edit_hook()
    {
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = _invoices.Id, Name = "Invoices" }, "Inbox")));
        // A text file: there is no PDF to edit, so the edit fails.
        var file = await _store.StoreFile("notes.txt", new byte[] { 65, 66, 67 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "notes.txt", 3));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();

        var hooks = new Hooks();
        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var handler = new EditPdfRequestHandler(services.GetRequiredService<IndexingReadContext>(), services.GetRequiredService<IFileStorageRepository>(),
                NullLogger<EditPdfRequestHandler>.Instance, hooks,
                new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "test")),
                null!, new System.IO.Abstractions.FileSystem(), null!, new QueueViewers(), new LegacyPageManagementService(_settings));
            // The edit throws, whatever the exception type, and no hook request is made.
            await Assert.ThrowsAnyAsync<Exception>(() => handler.Handle(new EditPdfRequest(item, new EditPdfPayload
            {
                Modifications = { new() { Action = { PdfModificationTypeModel.Rotate }, OriginalPageNumber = 1, RotateDegrees = 90 } }
            }), CancellationToken.None));
        }

        Assert.Empty(hooks.Sent);
    }

    /// <summary>
    /// Passing false to Save leaves the stream open, so ToArray can read it after saving.
    /// </summary>
    private static byte[] pdf(int pages)
    {
        using var document = new PdfDocument();
        for (var i = 1; i <= pages; i++)
            document.AddPage().Width = PdfSharp.Drawing.XUnit.FromPoint(100 * i);
        using var stream = new MemoryStream();
        document.Save(stream, false);
        return stream.ToArray();
    }

    private class QueueViewers : IPermissionsService
    {
        /// <summary>
        /// Any principal may view queues; every other operation is refused.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => operation == IndexingOperations.Queue.View;

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }

    /// <summary>Takes the hook requests the editor sends; no hook is configured, so none acts.</summary>
    private class Hooks : IMediator
    {
        public List<HandleHookActionRequest> Sent { get; } = new();

        /// <summary>
        /// Only this overload is used. Each request is taken as a hook request, recorded, and
        /// answered with a no-op response for the same item and action; any other request type
        /// fails the cast.
        /// </summary>
        public Task<TResponse> Send<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default)
        {
            var hook = (HandleHookActionRequest)request;
            Sent.Add(hook);
            return Task.FromResult((TResponse)(object)HookActionResponse.NoOp(hook.ItemId, hook.Action));
        }

        /// <summary>
        /// The other mediator members throw NotSupportedException, so any unexpected call fails the
        /// test.
        /// </summary>
        public Task Send<TRequest>(TRequest request, CancellationToken cancellationToken = default) where TRequest : IRequest => throw new NotSupportedException();
        public Task<object?> Send(object request, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public IAsyncEnumerable<TResponse> CreateStream<TResponse>(IStreamRequest<TResponse> request, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public IAsyncEnumerable<object?> CreateStream(object request, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task Publish(object notification, CancellationToken cancellationToken = default) => throw new NotSupportedException();
        public Task Publish<TNotification>(TNotification notification, CancellationToken cancellationToken = default) where TNotification : INotification => throw new NotSupportedException();
    }
}
