/*
 * Runs the indexing API's search, next-item and page-list requests against two pages, each holding
 * one shared queue type. The user may view the invoices page and is denied everything on the
 * payroll page. Each test first creates queues and items through commands, then calls Project so
 * the read model holds them, and only then sends the request and checks the result. The page
 * helper has to run before the page service is built over the same settings, and a queue has to
 * exist before items are filed into it.
 */
using System.Security.Claims;
using System.Security.Principal;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.CountCache;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.PermissionCache;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.IndexingPermissions;
using PriraTor.WebApps.Seedwork.API.Mime;
using ExecuteConstraint = PriraTor.WebApps.App.Indexing.API.Models.ExecuteConstraint;
using ExecuteSearchRequest = PriraTor.WebApps.App.Indexing.API.Models.ExecuteSearchRequest;
using ExecuteSubject = PriraTor.WebApps.App.Indexing.API.Models.ExecuteSubject;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's search, next-item navigation and page list, sent through the app's mediator as its controllers
/// send them, on the app's SQLite stores and page settings, with the user's permissions from 056's permission cache.
/// </summary>
public class SearchNavigationAndPagesTests : IDisposable
{
    /// <summary>
    /// Owns the service container and the SQLite folder for the test; Dispose releases it.
    /// </summary>
    private readonly IndexingStore _store;
    /// <summary>
    /// The in-memory settings the page service reads. The SettingsManager registered below works on
    /// its own settings.xml in the store's folder, not on this model.
    /// </summary>
    private readonly SettingsModel _settings = new();
    /// <summary>
    /// The page helper adds each queue type to its page, and the queue helper opens queues by the
    /// type's Id and Name, so an item's page follows from the queue it is filed in.
    /// </summary>
    private readonly SharedQueue _invoices = new() { Name = "Invoices" };
    private readonly SharedQueue _payroll = new() { Name = "Payroll" };

    public SearchNavigationAndPagesTests()
    {
        // Both pages are added to _settings before LegacyPageManagementService is created over it.
        page("invoices", _invoices);
        page("payroll", _payroll);
        var pages = new LegacyPageManagementService(_settings);
        // The permission cache keeps each user's permissions for the process, so each test has a user of its own.
        var user = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "user-" + Guid.NewGuid()) }, "test"));
        // The SettingsManager factory reads _store only when it is first resolved, so it relies on
        // that happening after this assignment; the ! only silences the nullable warning. The
        // permission and count caches are scoped, so each request's scope gets its own instances.
        // The URL helper's action context has an empty HttpContext and route data, so handlers can
        // build URLs without a live request.
        _store = new IndexingStore(s => s
            .AddSingleton<IPageManagementService>(pages)
            .AddSingleton<IPermissionsService>(new ViewerOfInvoices())
            .AddSingleton<IPrincipal>(user)
            .AddSingleton<IProfileManagerService>(new NoManagedUsers())
            .AddScoped<IIndexingPermissionCache, IndexingPermissionCache>()
            .AddScoped<IIndexingCountCache, IndexingCountCache>()
            .AddSingleton<IIndexingSortCache, IndexingSortCache>()
            .AddSingleton<IMimeMappingService, MimeMappingService>()
            .AddSingleton<IUrlHelper>(new UrlHelper(new ActionContext(new DefaultHttpContext(), new RouteData(), new ActionDescriptor())))
            .AddSingleton(sp => new SettingsManager(Path.Combine(_store!.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null))
            .AddMediatR(c => c.RegisterServicesFromAssembly(typeof(IndexingSearchRequest).Assembly)));
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task A_search_by_name_finds_the_matching_item_in_the_users_queues_only()
    {
        // The payroll item's name also contains "invoice", so the name constraint alone would
        // match it; only the denied payroll page keeps it out. "receipt.pdf" fails the name
        // constraint, which leaves a TotalCount of 1.
        var inbox = await queue(_invoices);
        var invoice = await item(inbox, "invoice-2041.pdf");
        await item(inbox, "receipt.pdf");
        await item(await queue(_payroll), "invoice-payroll.pdf");
        await _store.Project();

        // No page ids are given here, so the results are narrowed only by the constraint and by
        // the pages the user may view.
        var response = await _store.Send(new IndexingSearchRequest(new IndexingSearchRequestModel
        {
            Page = 1, PageSize = 10, PageIds = Array.Empty<string>(),
            Constraints = { new RIASearchConstraint { Type = "ItemName", Value = "invoice" } }
        }));

        Assert.Equal(1, response.TotalCount);
        var found = Assert.Single(response.Results);
        // The tuple compares the item id (as a string), the item name and the page id in one
        // assertion.
        Assert.Equal((invoice.ToString(), "invoice-2041.pdf", "invoices"), (found.Item.Id, found.Item.Name, found.Page.Id));
    }

    [Fact]
    public async Task A_search_of_items_at_a_stage_skips_an_item_whose_file_storage_does_not_hold()
    {
        var inbox = await queue(_invoices);
        var invoice = await item(inbox, "invoice-2041.pdf");
        // The file id is a fresh Guid that StoreFile never wrote, so file storage holds nothing
        // for this item.
        var lost = await _store.Send(new CreateItemCommand("importer", inbox, Guid.NewGuid(), "invoice-lost.pdf", 4));
        await _store.Send(new EnqueueItemCommand(lost));
        // Both items are dequeued, which puts them in the same state; the only difference left is
        // the missing file.
        await _store.Send(new DequeueItemCommand(invoice));
        await _store.Send(new DequeueItemCommand(lost));
        await _store.Project();

        var found = await _store.Send(new ExecuteSearch(new ExecuteSearchRequest
            { Subjects = new[] { new ExecuteSubject { Id = "invoices" } }, Constraints = new[] { new ExecuteConstraint { Type = "file", Id = "name", Value = "invoice" } } }));

        // Each nested Single requires exactly one page, one queue and one item, and the one item
        // must be the invoice whose file exists.
        Assert.Equal(invoice, Assert.Single(Assert.Single(Assert.Single(found.Pages).Queues).Items).Id);
    }

    [Fact]
    public async Task The_next_item_by_name_is_the_one_after_the_current_and_the_previous_the_one_before()
    {
        var inbox = await queue(_invoices);
        // Items are created in the order beta, alpha, gamma, so creation order differs from name
        // order. By name the order is alpha, beta, gamma: the item after beta is gamma and the one
        // before is alpha.
        var beta = await item(inbox, "beta.pdf");
        var alpha = await item(inbox, "alpha.pdf");
        var gamma = await item(inbox, "gamma.pdf");
        await _store.Project();

        // By the item column, or by the list's sort key as the web app's auto-open gives it.
        Assert.Equal(gamma, await _store.Send(new GetNextItemIdByOrderRequest { QueueId = inbox, CurrentItemId = beta, IsNext = true, SortByOverride = "+name" }));
        Assert.Equal(alpha, await _store.Send(new GetNextItemIdByOrderRequest { QueueId = inbox, CurrentItemId = beta, IsNext = false, SortByOverride = "Name" }));
        // None after the last item: the empty id, as the callers read it.
        var none = await _store.Send(new GetNextItemIdByOrderRequest { QueueId = inbox, CurrentItemId = gamma, IsNext = true, SortByOverride = "Name" });
        // The response is a nullable Guid, and GetValueOrDefault turns null into Guid.Empty, so
        // this passes for either null or the empty id.
        Assert.Equal(Guid.Empty, none.GetValueOrDefault());
    }

    [Fact]
    public async Task The_pages_list_holds_the_pages_the_user_may_view_with_their_open_queues()
    {
        var inbox = await queue(_invoices);
        // The payroll queue exists but sits on the denied page, so the list below must leave it
        // out.
        await queue(_payroll);
        await _store.Project();

        var pages = await _store.Send(new GetIndexingPagesRequest());

        var invoices = Assert.Single(pages);
        Assert.Equal("invoices", invoices.Id);
        var listed = Assert.Single(invoices.Queues);
        // "Inbox" is the queue name the queue helper always gives; "shared" is the type of a
        // shared queue.
        Assert.Equal((inbox, "Inbox", "shared"), (listed.Id, listed.Name, listed.Type.Type));
    }

    private void page(string id, SharedQueue queue)
    {
        // The page's id and name are both the given id. The empty actions array gives the page no
        // custom actions.
        var page = new RIAPage { Id = id, Name = id, Actions = Array.Empty<CustomAction>() };
        page.Queues.Add(queue);
        _settings.AppPages.Add(page);
    }

    /// <summary>
    /// Copies the queue type's Id and Name into a new SharedQueueType and opens a queue named
    /// "Inbox" for it, returning the new queue's id.
    /// </summary>
    private Task<Guid> queue(SharedQueue type) =>
        _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = type.Id, Name = type.Name }, "Inbox")));

    private async Task<Guid> item(Guid queue, string name)
    {
        // Stores four zero bytes under the item's name and passes 4 as the size, so the size
        // matches the stored length. The item is enqueued right after it is created and its id is
        // returned.
        var file = await _store.StoreFile(name, new byte[4]);
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, name, 4));
        await _store.Send(new EnqueueItemCommand(item));
        return item;
    }

    /// <summary>A user who may view the invoices page and its queue types, and nothing of the payroll page.</summary>
    private class ViewerOfInvoices : IPermissionsService
    {
        /// <summary>
        /// Returns false for any operation on the payroll page's resource and for the page Manage
        /// operation on any resource; everything else is allowed. For example, viewing
        /// ForPage("invoices") returns true.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) =>
            resource != IndexingResource.ForPage("payroll") && operation != IndexingOperations.Page.Manage;

        /// <summary>
        /// Lists no users for any resource or operation.
        /// </summary>
        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }

    /// <summary>A user who manages nobody and stands in for nobody.</summary>
    private class NoManagedUsers : IProfileManagerService
    {
        /// <summary>
        /// Every lookup returns an empty array, the purge does nothing and recursive mode is off,
        /// so no other user's items are added to this user's view.
        /// </summary>
        public IProfile[] GetManagedSummary(string identityId) => Array.Empty<IProfile>();
        public Task<IProfile[]> GetManagedSummaryAsync(string identityId) => Task.FromResult(Array.Empty<IProfile>());
        public IProfile[] GetDelegatedSummary(string identityId) => Array.Empty<IProfile>();
        public Task<IProfile[]> GetDelegatedSummaryAsync(string identityId) => Task.FromResult(Array.Empty<IProfile>());
        public IProfile[] GetRecursiveManagedSummary(string identityId, int level = 0, List<IProfile>? cachedUsers = null) => Array.Empty<IProfile>();
        public Task<IProfile[]> GetRecursiveManagedSummaryAsync(string identityId, int level = 0, List<IProfile>? cachedUsers = null) => Task.FromResult(Array.Empty<IProfile>());
        public void PurgeManagedUserCache(string identityId) { }
        public bool IsRecursivePermissionMode => false;
    }
}
