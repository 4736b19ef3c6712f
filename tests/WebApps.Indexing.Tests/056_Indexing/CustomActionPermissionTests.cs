/*
 * Builds an Approve action in advanced permission mode with one allowed group and one prohibited
 * user, and reads it back through the page service. It then asks the custom-action guard about
 * three principals and about a page id that does not exist. Every principal comes from the local
 * helper, and every guard is given a permissions service that refuses everything.
 */
using System.Security.Claims;
using System.Security.Principal;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.Services;
using CustomAction = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// A page action's advanced permissions through the custom-action guard: a listed group lets its members run
/// the action, a user-level Prohibit refuses that user although the group allows, and others are refused.
/// </summary>
public class CustomActionPermissionTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("custom-actions-").FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void A_group_allows_its_members_but_a_user_prohibit_wins_and_others_are_refused()
    {
        var settings = new SettingsManager(Path.Combine(_folder, "settings.xml"), Path.Combine(_folder, "backups"), new System.IO.Abstractions.FileSystem(), null);
        var approve = new CustomAction { Id = Guid.NewGuid(), Name = "Approve" };
        approve.Permissions.ActionPermissionMode = "advanced";
        approve.Permissions.ActionPermissions.AllowedGroups.Add(new AllowedGroups { GroupName = "clerks", Permission = PermissionLevel.User });
        approve.Permissions.ActionPermissions.AllowedUsers.Add(new AllowedUsers { UserName = "bob", Permission = PermissionLevel.Prohibit });
        settings.Cached.AppPages.Add(new RIAPage { Id = "idx", Name = "Invoices", Actions = new[] { approve } });
        // The action is read through the page service from the same settings object that is later
        // handed to each guard.
        var action = new LegacyPageManagementService(settings.Cached).GetPages().OfType<IIndexingPage>().Single().Actions.Single();

        // A new guard is built per call, each with its own principal. The page id "idx" must match
        // the page added to settings.
        bool guard(string user, params string[] roles) =>
            new CustomActionPermissionService(new Nobody(), principal(user, roles), settings).GuardAction(action, "idx", Guid.NewGuid(), false);

        // alice is in clerks and is not listed as a user, so the group's User level applies.
        Assert.True(guard("alice", "clerks"));
        // bob is also in clerks, but his user-level Prohibit outweighs the group.
        Assert.False(guard("bob", "clerks"));
        Assert.False(guard("carol"));
        // A page id that is not in settings raises KeyNotFoundException rather than returning
        // false.
        Assert.Throws<KeyNotFoundException>(() =>
            new CustomActionPermissionService(new Nobody(), principal("alice", "clerks"), settings).GuardAction(action, "missing", Guid.NewGuid(), false));
    }

    /// <summary>
    /// The name goes into a NameIdentifier claim and each role into a Role claim. Giving the
    /// identity an authentication type makes it count as authenticated.
    /// </summary>
    private static IPrincipal principal(string user, params string[] roles) =>
        new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, user) }
            .Concat(roles.Select(r => new Claim(ClaimTypes.Role, r))), "test"));

    /// <summary>
    /// Refuses every authorization and reports no authorized users, so no true answer from the
    /// guard is granted by this service.
    /// </summary>
    private class Nobody : IPermissionsService
    {
        public bool Authorize(IPrincipal principal, string resource, string operation) => false;

        public IEnumerable<UserSummary> Authorized(string resource, string operation) => Enumerable.Empty<UserSummary>();
    }
}
