/*
 * Configures one indexing page with four custom actions on the Invoices shared queue and an
 * enqueued item in a queue of that type. It then asks GetItemSubmissionRequestHandler for the
 * item's processing details under two permission stubs. details wires the handler by hand in one
 * scope, passing the same IPermissionsService to the handler and to CustomActionPermissionService.
 * Both page-reading services are built from the SettingsManager's cached model. The QuotaFacade is
 * built over NoLicenceLoaded and the scope's mediator and repository.
 */
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.Domain.Services;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Indexing.Throughput;
using PriraTor.WebApps.License;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using WebApps.Indexing.Tests.Import;
using Claim = System.Security.Claims.Claim;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's list of the actions a user may submit an item with, through its handler over 056's
/// custom-action permissions and 061's quota facade: hidden, disabled and refused actions are left out, and with
/// no throughput required (no licence loaded) the listed ones are enabled.
/// </summary>
public class ItemSubmissionRequestTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_viewer_gets_the_items_enabled_visible_and_permitted_actions_and_a_non_viewer_is_refused()
    {
        // approve is neither hidden, disabled nor restricted, and leaves Enabled at its default.
        // Its Display.Name is what the response carries.
        var approve = new CustomAction { Id = Guid.NewGuid(), Name = "Approve", Alias = "approve" };
        approve.Display.Name = "Approve invoice";
        // hidden, disabled and admins each carry one of Hidden, Enabled = false or an ActionAccess
        // of administrators, and none of them is listed.
        var hidden = new CustomAction { Id = Guid.NewGuid(), Name = "Hidden", Hidden = true };
        var disabled = new CustomAction { Id = Guid.NewGuid(), Name = "Disabled", Enabled = false };
        var admins = new CustomAction { Id = Guid.NewGuid(), Name = "Purge" };
        admins.Permissions.ActionAccess = "administrators";
        // The settings file and its backups live under the store's folder, and the page is added
        // to the Cached model rather than saved.
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        var invoices = new SharedQueue { Name = "Invoices" };
        var page = new RIAPage { Id = "idx", Name = "Invoices", Actions = new[] { approve, hidden, disabled, admins } };
        page.Queues.Add(invoices);
        settings.Cached.AppPages.Add(page);
        // The queue's shared queue type Id is invoices.Id, which places the item under the page
        // above.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = invoices.Id, Name = "Invoices" }, "Inbox")));
        var file = await _store.StoreFile("invoice.pdf", new byte[] { 1, 2, 3 });
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, "invoice.pdf", 3));
        await _store.Send(new EnqueueItemCommand(item));
        await _store.Project();

        var response = await details(settings, item, new QueueViewers());

        // Exactly one action remains, and it is not disabled, as no quota applies without a
        // licence.
        var listed = Assert.Single(response.Actions);
        Assert.Equal((approve.Id, "approve", "Approve invoice", false), (listed.Id, listed.Alias, listed.Display.Name, listed.Disabled));
        // Nobody refuses even Queue.View, and the handler answers 401.
        Assert.Equal((int)HttpStatusCode.Unauthorized,
            (await Assert.ThrowsAsync<HttpResponseException>(() => details(settings, item, new Nobody()))).Status);
    }

    private async Task<ItemProcessingDetailsResponse> details(SettingsManager settings, Guid item, IPermissionsService authz)
    {
        using var scope = _store.Services.CreateScope();
        var services = scope.ServiceProvider;
        var user = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "test"));
        var pages = new LegacyPageManagementService(settings.Cached);
        // The quota facade shares the page service and the scope's mediator and repository with
        // the handler.
        var quota = new QuotaFacade(new NoLicenceLoaded(), services.GetRequiredService<IMediator>(), services.GetRequiredService<IRepository<IDomainEvent>>(), pages);
        var handler = new GetItemSubmissionRequestHandler(services.GetRequiredService<IndexingReadContext>(), authz, user, pages, quota,
            new CustomActionPermissionService(authz, user, settings), null!);
        return await handler.Handle(new ItemProcessingDetailsRequest(item), CancellationToken.None);
    }

    private class QueueViewers : IPermissionsService
    {
        /// <summary>
        /// Grants Queue.View to anyone and refuses every other operation.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => operation == IndexingOperations.Queue.View;

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }

    private class Nobody : IPermissionsService
    {
        /// <summary>
        /// Refuses every operation for every principal and resource.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => false;

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }

    /// <summary>The state of the licence manager when no licence file has been loaded.</summary>
    private class NoLicenceLoaded : ILicenseManager
    {
        public void Load(Stream stream) => throw new NotSupportedException();
        public PriraTor.WebApps.Licensing.License License => null;
        public ILicenseQuota LicenseQuota => null;
        public ILicenseStatus Status => null;
        public string HostName => "web01";
        public bool TryGetModule(string name, out PriraTor.WebApps.Licensing.Module module)
        {
            module = null;
            return false;
        }
    }
}
