/*
 * Builds the monitoring permissions service the way the web app composes it and checks what a
 * page's entries grant. Every non-nested type in the executors' assembly is registered as itself
 * and as its interfaces. The two executor instances are registered by hand, and the legacy
 * repository and introspective service are added on top. Permissions is internal so that the file
 * information tests can reuse it.
 */
using System.Security.Claims;
using Autofac;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Monitoring;
using PriraTor.WebApps.App.Monitoring.Authorization.Executors;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Monitoring;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Authorization.PermissionService;

namespace WebApps.Indexing.Tests.MonitoringAuthorization;

/// <summary>
/// Monitoring page permissions (027) as the web app joins them: the part's provider and executors
/// are registered by assembly scanning, the legacy repository gathers the provider's permissions and
/// the permissions service asks the executor that handles the operation.
/// </summary>
public class MonitoringPagePermissionTests
{
    private const string View = "http://webapps.prirator.com/authorization/operations/monitoring/page#view";
    private const string Manage = "http://webapps.prirator.com/authorization/operations/monitoring/page#manage";

    internal static IPermissionsService Permissions(MTFPage page)
    {
        var settings = new SettingsModel();
        settings.AppPages.Add(page);
        var builder = new ContainerBuilder();
        builder.RegisterInstance(settings);
        // Nested types are left out of the scan, so the executors' Instance classes get only the
        // explicit registrations below.
        builder.RegisterAssemblyTypes(typeof(MonitoringPageViewPermissionExecutor).Assembly)
            .Where(t => !t.IsNested).AsSelf().AsImplementedInterfaces();
        // The executors' instances take the directory service only to list authorised users.
        builder.Register(c => new MonitoringPageViewPermissionExecutor.Instance(c.Resolve<IPermissionsRepository>(), null));
        builder.Register(c => new MonitoringPageManagePermissionExecutor.Instance(c.Resolve<IPermissionsRepository>(), null));
        // Registered after the scan. For a single resolve Autofac uses the last registration, so
        // this repository is what IPermissionsRepository resolves to even if the scan found
        // another implementation.
        builder.RegisterType<LegacyPermissionsRepository>().As<IPermissionsRepository>();
        builder.RegisterType<IntrospectivePermissionsService>().As<IPermissionsService>();
        return builder.Build().Resolve<IPermissionsService>();
    }

    private static ClaimsPrincipal user(string name) =>
        new(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, name) }, "test"));

    [Fact]
    public void View_and_manage_follow_the_page_entries_and_a_denied_user_is_refused()
    {
        var page = new MTFPage { Id = "7", Name = "Imports" };
        page.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "alice", Permission = PermissionLevel.User });
        page.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "mona", Permission = PermissionLevel.Manager });
        page.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "bob", Permission = PermissionLevel.None });
        var service = Permissions(page);
        var resource = MonitoringResource.ForPage("7");

        // Expected rows are (name, view, manage). The user level may view only, the manager level
        // may view and manage, and a None entry gets neither. A name with no entry on a page that
        // has entries also gets neither.
        Assert.Equal(
            new[] { ("alice", true, false), ("mona", true, true), ("bob", false, false), ("carol", false, false) },
            new[] { "alice", "mona", "bob", "carol" }
                .Select(n => (n, service.Authorize(user(n), resource, View), service.Authorize(user(n), resource, Manage))));
    }

    [Fact]
    public void A_page_without_entries_lets_everyone_view_but_not_manage()
    {
        var service = Permissions(new MTFPage { Id = "8", Name = "Open" });
        var resource = MonitoringResource.ForPage("8");

        // A page with no entries is open to view, but managing still needs a manager entry. A page
        // id that is not in the settings is denied.
        Assert.True(service.Authorize(user("carol"), resource, View));
        Assert.False(service.Authorize(user("carol"), resource, Manage));
        Assert.False(service.Authorize(user("carol"), MonitoringResource.ForPage("9"), View));
    }
}
