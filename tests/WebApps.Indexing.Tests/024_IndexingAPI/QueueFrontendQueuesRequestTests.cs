/*
 * Checks which queues a queue-selection front end offers for a page, by sending
 * GetIndexingQueueFrontendQueuesRequest through the mediator to a store built with in-memory
 * settings, a fixed permission rule and a store holding one profile. The constructor wires these
 * services once per test instance, and Dispose releases the store. The test first fills the shared
 * SettingsModel with pages. It then opens queues and creates an item with commands, projects, and
 * only then asks for the list, so the request sees both the settings and the projected queues. The
 * nested fakes supply the permission answers and the owner name that the expectations depend on.
 */
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Account;
using PriraTor.WebApps.Account.Notifications;
using PriraTor.WebApps.Account.Profile;
using PriraTor.WebApps.Account.UserDefined;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelection;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;
using CustomActionFrontend = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionFrontend;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The queues a queue-selection front end (the route dialog) lists for a chosen page, sent through the app's mediator
/// as its controller sends it, on the app's SQLite stores and page settings.
/// </summary>
public class QueueFrontendQueuesRequestTests : IDisposable
{
    /// <summary>
    /// One instance is handed both to LegacyPageManagementService and to the container, so the
    /// pages the test adds to AppPages after construction are the ones the request sees.
    /// </summary>
    private readonly SettingsModel _settings = new();
    private readonly IndexingStore _store;

    public QueueFrontendQueuesRequestTests()
    {
        var pages = new LegacyPageManagementService(_settings);
        // Every request runs as the single principal registered here. The permission fake ignores
        // the principal, so only the presence of a name identifier matters. MediatR is scanned
        // from the request type's assembly so that the request's handler is found.
        _store = new IndexingStore(s => s
            .AddSingleton(_settings)
            .AddSingleton<IPageManagementService>(pages)
            .AddSingleton<IPermissionsService>(new ViewerOfAllButHidden())
            .AddSingleton<IPrincipal>(new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "mona") }, "test")))
            .AddSingleton<IProfileService>(new Profiles())
            .AddMediatR(c => c.RegisterServicesFromAssembly(typeof(GetIndexingQueueFrontendQueuesRequest).Assembly)));
    }

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task The_route_dialog_lists_the_open_queues_of_a_page_it_offers_with_personal_queues_by_owner_name()
    {
        // The route frontend sits on the invoices page's action, but the queues are asked for on
        // the credits page. With selection type UserAccessiblePages, the test expects queues of a
        // page other than the action's own to be listed, provided the permission fake allows that
        // page.
        var route = new QueueSelectionFrontend { Id = Guid.NewGuid(), Name = "Route", SelectionType = QueueSelectionType.UserAccessiblePages };
        _settings.AppPages.Add(new RIAPage { Id = "invoices", Name = "Invoices", Actions = new[] { new CustomAction { Id = Guid.NewGuid(), Name = "Route", Frontends = new CustomActionFrontend[] { route } } } });
        var shared = new SharedQueue { Name = "Credits" };
        var personal = new PersonalQueue { Name = "Desk" };
        var credits = new RIAPage { Id = "credits", Name = "Credits", Actions = Array.Empty<CustomAction>() };
        credits.Queues.Add(shared);
        credits.Queues.Add(personal);
        _settings.AppPages.Add(credits);
        // The hidden page has no queues. It exists only so that the permission fake can refuse it
        // at the end of the test.
        _settings.AppPages.Add(new RIAPage { Id = "hidden", Name = "Hidden", Actions = Array.Empty<CustomAction>() });

        // Three open shared queues of the Credits type are opened. Held is suspended and Review
        // receives the item, and the assertion expects both to be left out, which leaves only
        // Inbox from this type.
        var inbox = await queue(new OpenSharedQueueConfiguration(new SharedQueueType { Id = shared.Id, Name = "Credits" }, "Inbox"));
        var held = await queue(new OpenSharedQueueConfiguration(new SharedQueueType { Id = shared.Id, Name = "Credits" }, "Held"));
        var current = await queue(new OpenSharedQueueConfiguration(new SharedQueueType { Id = shared.Id, Name = "Credits" }, "Review"));
        // The personal queue's owner email is given in lower case, while the profile store holds
        // it with capitals. The friendly owner name can only appear because Profiles compares
        // emails ignoring case.
        var jane = await queue(new OpenPersonalQueueConfiguration(new PersonalQueueType { Id = personal.Id, Name = "Desk" }, "jane@example.com"));
        await _store.Send(new SuspendQueueCommand(held));
        var file = await _store.StoreFile("credit.pdf", new byte[] { 1 });
        // The size argument 1 matches the one-byte file stored just above. The item sits in the
        // Review queue, which is the queue it would be routed away from.
        var item = await _store.Send(new CreateItemCommand("importer", current, file, "credit.pdf", 1));
        // Projection runs after all the writes and before the request, so the listing sees the
        // suspension and the item's current queue.
        await _store.Project();

        // ItemId names the item being routed. FriendlyPersonalQueueNames is expected to make
        // personal queues appear under their owner's profile name instead of the queue name.
        var listed = await _store.Send(new GetIndexingQueueFrontendQueuesRequest(route.Id,
            new QueueSelectionFrontendQueuesQuery { PageId = "credits", ItemId = item, FriendlyPersonalQueueNames = true }));

        // Ordering the result by name makes the check independent of the order the request returns
        // queues in. The expected array is already in that order, with Inbox sorting before the
        // owner's name.
        Assert.Equal(new[] { (inbox, "Inbox", "shared"), (jane, "Jane Doe", "personal") },
            listed.Select(q => (q.Id, q.Name, q.Type.Type)).OrderBy(q => q.Name));
        // A page the permission fake refuses surfaces as an HttpResponseException carrying status
        // 403, not as an empty list.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => _store.Send(new GetIndexingQueueFrontendQueuesRequest(route.Id,
            new QueueSelectionFrontendQueuesQuery { PageId = "hidden" })));
        Assert.Equal((int)HttpStatusCode.Forbidden, refused.Status);
    }

    private Task<Guid> queue(PriraTor.WebApps.Indexing.Commands.OpenQueueConfiguration configuration) =>
        _store.Send(new CreateQueueCommand(configuration));

    /// <summary>A user who may view every indexing page but the one called hidden.</summary>
    private class ViewerOfAllButHidden : IPermissionsService
    {
        /// <summary>
        /// Matches by suffix on the resource string, so any resource ending in hidden is refused
        /// whatever the operation or principal. Every other check passes.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => !resource.EndsWith("hidden");

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }

    /// <summary>The profile store, holding Jane's profile.</summary>
    private class Profiles : IProfileService
    {
        private static readonly IProfile Jane = new Profile("jane", "Jane Doe", "Jane@Example.com");

        /// <summary>
        /// Returns the one profile once for each requested email that equals its address ignoring
        /// case, and nothing for other emails. Every other member throws NotSupportedException, so
        /// a request that reached one would fail the test.
        /// </summary>
        public Task<IProfile[]> GetSummaryFromEmail(List<string> emails) =>
            Task.FromResult(emails.Where(e => string.Equals(e, Jane.Email, StringComparison.OrdinalIgnoreCase)).Select(_ => Jane).ToArray());

        public Task<IProfile>? GetSummary(string identityId) => throw new NotSupportedException();
        public Task<IProfile[]> GetSummary(params string[] identityId) => throw new NotSupportedException();
        public Task<IProfile?> GetSummaryFromEmail(string email) => throw new NotSupportedException();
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
    /// Only IdentityId, Name and Email carry values, and the other members are null or defaults. Id
    /// is generated per instance, and the profile is held in a static field, so it keeps one Id for
    /// the process.
    /// </summary>
    private record Profile(string IdentityId, string Name, string Email) : IProfile
    {
        public Guid Id { get; } = Guid.NewGuid();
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
