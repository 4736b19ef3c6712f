/*
 * Lists the items of one queue through the queue-items handler, which is built by hand on the test
 * store's services and an in-memory settings model. Each item is backed by a stored file whose
 * history holds one event by "importer", and one item is claimed by "alice". The events are
 * projected before the handler runs, because it reads the projected read model. The constructor
 * puts the "Invoices" shared queue on a page, and the queue created in the test reuses that
 * queue's Id. The profile stub turns the claim's and the history's identity ids into display
 * names.
 */
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Helpers;
using PriraTor.WebApps.App.Indexing.API.Models;
using ItemStatus = PriraTor.WebApps.App.Indexing.API.Models.ItemStatus;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Seedwork.API.Mime;
using Claim = System.Security.Claims.Claim;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The indexing API's list of the items in a queue, through its handler on the app's SQLite stores and the page
/// settings: sorted and paged, with the claim holder's and each history event's user shown by name.
/// </summary>
public class ItemsInQueueRequestTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own store, and Dispose
    /// releases it when the test ends.
    /// </summary>
    private readonly IndexingStore _store = new();
    private readonly SettingsModel _settings = new();
    /// <summary>
    /// Its Id is passed below as the queue type Id of the domain queue, which is how that queue is
    /// tied to the page held in _settings.
    /// </summary>
    private readonly SharedQueue _invoices = new() { Name = "Invoices" };

    public ItemsInQueueRequestTests()
    {
        // The page exists only in _settings; list wraps it in a new LegacyPageManagementService on
        // every call.
        var page = new RIAPage { Id = "idx", Name = "Indexing", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.Queues.Add(_invoices);
        _settings.AppPages.Add(page);
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task Items_come_sorted_and_paged_with_their_files_claims_and_named_history()
    {
        // The queue type Id is _invoices.Id so the queue belongs to the page registered in the
        // constructor.
        var queue = await _store.Send(new CreateQueueCommand(new OpenSharedQueueConfiguration(new SharedQueueType { Id = _invoices.Id, Name = "Invoices" }, "Inbox")));
        // The items are created in the order beta, Alpha, gamma with sizes 3, 5 and 1. Neither the
        // name sort nor the size sort matches that order, so the assertions below can only pass if
        // the handler really sorts.
        var beta = await item(queue, "beta.pdf", 3);
        var alpha = await item(queue, "Alpha.pdf", 5);
        await item(queue, "gamma.pdf", 1);
        // Only Alpha is claimed, so the response has one item with a claim and one without.
        await _store.Send(new ClaimItemCommand(alpha, "alice"));
        // Commands only write events, and the handler reads IndexingReadContext. Without this
        // projection, the list would not show the items or the claim.
        await _store.Project();

        // Sorted by name the order is Alpha, beta, gamma, and Limit 2 keeps Alpha and beta.
        // History and metadata are requested here only.
        var response = await list(queue, new GetItemsInQueueRequestParameters { Sort = "name", Limit = 2, IncludeHistory = true, IncludeMetadata = true });

        // Count is the total in the queue before paging: 3, although only 2 items come back.
        Assert.Equal(3, response.Count);
        // Sizes come back as long, hence 5L and 3L. They are the byte counts given to item, which
        // are also the lengths of the stored files.
        Assert.Equal(new[] { (alpha, "Alpha.pdf", 5L), (beta, "beta.pdf", 3L) }, response.Items.Select(i => (i.Id, i.File.Name, i.File.Size)));
        Assert.All(response.Items, i => Assert.Equal(ItemStatus.Enqueued, i.Status));
        // The claim holder "alice" is shown by the name that Profiles maps to that identity.
        Assert.Equal("Alice Smith", response.Items[0].Claim.User);
        // beta was never claimed, so its Claim is null rather than an empty object.
        Assert.Null(response.Items[1].Claim);
        // The MIME type is derived by MimeMappingService from the stored name's .pdf extension.
        Assert.Equal("application/pdf", response.Items[0].File.MimeType);
        // Single fails if the history does not hold exactly one event by "importer", the one item
        // adds. That event's DisplayName is resolved through the same Profiles stub.
        var created = Assert.Single(response.Items[0].File.History, e => e.User == "importer");
        Assert.Equal("Ivy Importer", created.DisplayName);

        // A leading minus sorts descending: sizes 5, 3, 1 give Alpha, beta, gamma. Limit 10 is
        // more than the 3 items, so nothing is cut.
        var descending = await list(queue, new GetItemsInQueueRequestParameters { Sort = "-size", Limit = 10 });
        Assert.Equal(new[] { "Alpha.pdf", "beta.pdf", "gamma.pdf" }, descending.Items.Select(i => i.File.Name));
        // IncludeHistory is left unset in this request, so the history is not filled at all and
        // stays null.
        Assert.Null(descending.Items[0].File.History);
    }

    /// <summary>
    /// Stores a zero-filled file of size bytes and adds an "Imported" history event to it. It then
    /// creates an item with the same name and size and enqueues it, returning the item's id.
    /// </summary>
    private async Task<Guid> item(Guid queue, string name, int size)
    {
        var file = await _store.StoreFile(name, new byte[size]);
        // The file repository is taken from a scope. Commit saves the event added to the loaded
        // file before the scope, and its context, is disposed.
        using (var scope = _store.Services.CreateScope())
        {
            var files = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
            files.Get(file).History.Add(new PriraTor.WebApps.Metadata.HistoryEvent { Type = "Imported", User = "importer", Timestamp = NodaTime.SystemClock.Instance.GetCurrentInstant() });
            await files.Commit();
        }
        // The item is created by the same "importer" user that the history event names.
        var item = await _store.Send(new CreateItemCommand("importer", queue, file, name, size));
        await _store.Send(new EnqueueItemCommand(item));
        return item;
    }

    /// <summary>
    /// Each call gets a fresh scope, so the read context sees everything projected so far.
    /// </summary>
    private async Task<GetItemsInQueueResponse> list(Guid queue, GetItemsInQueueRequestParameters parameters)
    {
        // The scope stays open until the handler's result is returned, because the handler holds
        // the scoped read context and repository.
        using var scope = _store.Services.CreateScope();
        var services = scope.ServiceProvider;
        var pages = new LegacyPageManagementService(_settings);
        var profiles = new Profiles();
        // The settings files are placed inside the store's folder, so they go away with the store.
        var settings = new SettingsManager(Path.Combine(_store.Folder, "settings.xml"), Path.Combine(_store.Folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        // The same Profiles instance serves the handler and HistoryDecorator, so claim users and
        // history users are named from one map. QueueViewers lets the principal view the queue.
        var handler = new GetItemsInQueueRequestHandler(new QueueViewers(), services.GetRequiredService<IndexingReadContext>(),
            services.GetRequiredService<IFileStorageRepository>(), pages,
            new HistoryDecorator(pages, services.GetRequiredService<IMediator>(), null!, profiles, settings),
            NullLogger<GetItemsInQueueRequestHandler>.Instance, principal(), new MimeMappingService(), profiles, new IndexingSortCache());
        // The handler is invoked directly, without going through the mediator.
        return await handler.Handle(new GetItemsInQueueRequest(queue, parameters), CancellationToken.None);
    }

    /// <summary>
    /// The caller is "alice", the same identity that holds the claim on Alpha.
    /// </summary>
    private static IPrincipal principal() =>
        new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "test"));

    private class QueueViewers : IPermissionsService
    {
        /// <summary>
        /// Grants only the queue-view operation, for any principal and any resource. Any other
        /// operation the handler checks is denied.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => operation == IndexingOperations.Queue.View;

        /// <summary>
        /// Reports no users for any resource.
        /// </summary>
        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }

    /// <summary>The profile store's summaries of two users.</summary>
    private class Profiles : IProfileService
    {
        /// <summary>
        /// Static, so every test and every Profiles instance share the same two profiles, each with
        /// its Id fixed once.
        /// </summary>
        private static readonly Dictionary<string, IProfile> Known = new()
        {
            ["alice"] = new Profile("alice", "Alice Smith"),
            ["importer"] = new Profile("importer", "Ivy Importer")
        };

        /// <summary>
        /// An unknown id gives a completed task whose result is null.
        /// </summary>
        public Task<IProfile>? GetSummary(string identityId) => Task.FromResult(Known.GetValueOrDefault(identityId));
        /// <summary>
        /// Unknown ids are dropped rather than returned as null. The result keeps the input order
        /// and can be shorter than the input: asking for "alice", "bob" returns one profile.
        /// </summary>
        public Task<IProfile[]> GetSummary(params string[] identityId) => Task.FromResult(identityId.Where(Known.ContainsKey).Select(i => Known[i]).ToArray());
        /// <summary>
        /// Every member below throws, so the test fails if the handler or the decorator calls any
        /// of them.
        /// </summary>
        public Task<IProfile?> GetSummaryFromEmail(string email) => throw new NotSupportedException();
        public Task<IProfile[]> GetSummaryFromEmail(List<string> emails) => throw new NotSupportedException();
        public Task<IProfile> CreateOrUpdate(ClaimsPrincipal principal) => throw new NotSupportedException();
        public Task<IProfile> CreateLocalUserProfile(string userId, string email, string displayName) => throw new NotSupportedException();
        public Task<IProfile> SetManager(string identityId, string? manager) => throw new NotSupportedException();
        public Task<IProfile> SetHomepage(string identityId, string? homepage) => throw new NotSupportedException();
        public Task<IProfile> SetDigestTime(string identityId, string digestTime) => throw new NotSupportedException();
        public Task<IProfile> SetIntrayDayTime(string identityId, string intrayTime, string? intrayDays) => throw new NotSupportedException();
        public Task<IProfile[]> GetAllProfiles() => throw new NotSupportedException();
        public Task DeleteProfile(Guid profileId) => throw new NotSupportedException();
        public Task<IProfile[]> QueryUsers(IProfileSearch filter) => throw new NotSupportedException();
    }

    /// <summary>
    /// Only IdentityId and Name carry data; every other member is null, default or empty.
    /// </summary>
    private record Profile(string IdentityId, string Name) : IProfile
    {
        /// <summary>
        /// The Id is fixed when the record is built, which happens once for each entry of Known.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();
        public string Email => null;
        public string Manager => null;
        public string Homepage => null;
        public string DigestTime => null;
        public string IntrayTime => null;
        public string IntrayDays => null;
        public DateTimeOffset LastActive => default;
        public List<IProfileNotification> Notifications { get; } = new();
        public List<IProfileUserDefinedValue> UserDefinedValues { get; } = new();
        public IProfile ManagerProfile => null;
        public int? PermissionDelegatesCount => null;
    }
}
