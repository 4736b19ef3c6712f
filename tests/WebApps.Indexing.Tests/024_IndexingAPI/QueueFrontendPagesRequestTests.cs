/*
 * Sets up pages whose queues are named after them, an app page group, and two queue-selection
 * front ends on a custom action of the invoices page. The handler is then asked which pages each
 * front end offers. It reads the page settings through LegacyPageManagementService and the groups
 * from the same SettingsModel. Disabled pages drop out under both selection types. The group front
 * end is limited to its group's pages, and the user-accessible one to the pages the permission
 * stub lets the caller view.
 */
using System.Security.Claims;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.App.Indexing.API.Models.Frontends.QueueSelection;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Handlers;
using PriraTor.WebApps.Authorization.PermissionService;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;

namespace WebApps.Indexing.Tests.IndexingApi;

/// <summary>
/// The pages a queue-selection front end offers, through the indexing API's handler over the page settings: by its
/// selection type as stored in the settings.
/// </summary>
public class QueueFrontendPagesRequestTests
{
    /// <summary>
    /// One settings model is shared by the page service and the handler, so pages and groups are
    /// always read from the same place.
    /// </summary>
    private readonly SettingsModel _settings = new();

    [Fact]
    public async Task A_front_end_offers_the_enabled_pages_of_its_chosen_app_group_or_the_viewable_ones_of_all()
    {
        // Group pages are matched by Identifier against page Ids. payroll and hidden are not in
        // the group.
        var group = new Group { Id = Guid.NewGuid(), GroupName = "Finance", Pages = { new Group.Page { Identifier = "invoices" }, new Group.Page { Identifier = "credits" }, new Group.Page { Identifier = "archive" } } };
        _settings.AppPageGroups.Add(group);
        var specific = new QueueSelectionFrontend { Id = Guid.NewGuid(), Name = "Pick", SelectionType = QueueSelectionType.SpecificGroup, SpecificGroupId = group.Id };
        var global = new QueueSelectionFrontend { Id = Guid.NewGuid(), Name = "Any", SelectionType = QueueSelectionType.UserAccessiblePages };
        // Both front ends hang only on the invoices page's action. The results still list other
        // pages, so a front end's offer is not limited to the pages that carry it.
        page("invoices", new CustomAction { Id = Guid.NewGuid(), Name = "Route", Frontends = new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomActionFrontend[] { specific, global } });
        page("credits");
        // page returns the added page, so the flag can be set after it is in the settings. A
        // disabled page is left out by both front ends.
        page("archive").Enabled = false;
        page("payroll");
        page("hidden");

        // From the group's invoices, credits and archive, only the disabled archive drops out. The
        // order matches both the group's order and the settings order.
        Assert.Equal(new[] { "invoices", "credits" }, (await pages(specific.Id)).Select(p => p.Id));
        // From all five pages, archive drops out as disabled and hidden as not viewable, leaving
        // invoices, credits and payroll.
        Assert.Equal(new[] { "invoices", "credits", "payroll" }, (await pages(global.Id)).Select(p => p.Id));
    }

    /// <summary>
    /// Name and queue name both equal the page Id. actions is empty unless given.
    /// </summary>
    private RIAPage page(string id, params CustomAction[] actions)
    {
        var page = new RIAPage { Id = id, Name = id, Actions = actions };
        page.Queues.Add(new SharedQueue { Name = id });
        _settings.AppPages.Add(page);
        return page;
    }

    /// <summary>
    /// Builds a new handler on the current settings for every call and passes a default query.
    /// </summary>
    private Task<PriraTor.WebApps.App.Indexing.API.Models.IndexingPageModel[]> pages(Guid frontend) =>
        new GetIndexingQueueFrontendPagesRequestHandler(new LegacyPageManagementService(_settings), new ViewerOfAllButHidden(),
                new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "mona") }, "test")), _settings)
            .Handle(new GetIndexingQueueFrontendPagesRequest(frontend, new QueueSelectionFrontendPagesQuery()), CancellationToken.None);

    /// <summary>A user who may view every indexing page but the one called hidden.</summary>
    private class ViewerOfAllButHidden : IPermissionsService
    {
        /// <summary>
        /// Refuses any operation on a resource ending in "hidden", so only the page with that Id is
        /// refused.
        /// </summary>
        public bool Authorize(IPrincipal principal, string resource, string operation) => !resource.EndsWith("hidden");

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
