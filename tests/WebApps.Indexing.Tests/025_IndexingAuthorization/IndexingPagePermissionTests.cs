/*
 * Checks indexing page authorization by building a small Autofac container for each page. A
 * settings model holding one page feeds the two legacy permission providers, the legacy repository
 * gathers their permissions, and the introspective permissions service hands each Authorize call
 * to a registered executor. The first test tabulates manage and delete decisions for a user-level
 * entry and a manager-level entry under both values of the page's user delete switch. The second
 * test backs the view executor with an in-memory SQLite profile store, so a manager with no entry
 * of her own reaches the page through a report's entry.
 */
using System.Security.Claims;
using Autofac;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Account.Profile.Sqlite.Services;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.App.Indexing.Authorization.Executors;
using PriraTor.WebApps.App.Indexing.Authorization.Providers;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Administration.Storage.Dto.Profiles;

namespace WebApps.Indexing.Tests.IndexingAuthorization;

/// <summary>
/// Indexing page permissions (025): the page permission providers feed the legacy repository, and
/// the permissions service asks the manage and delete-action executors: managers manage the page,
/// and deleting items follows the page's delete switches for users and managers.
/// </summary>
public class IndexingPagePermissionTests
{
    /// <summary>
    /// Operation identifiers that Authorize receives with the page resource; each one names a check
    /// that one of the registered executors answers.
    /// </summary>
    private const string Manage = "http://webapps.prirator.com/authorization/operations/indexing/page#manage";
    private const string Delete = "http://webapps.prirator.com/authorization/operations/indexing/page/action#delete";
    private const string View = "http://webapps.prirator.com/authorization/operations/indexing/page#view";

    /// <summary>
    /// Builds a fresh container on every call, so each page's switches are judged on their own. The
    /// settings instance is the only source of pages, so a resource must carry this page's Id to be
    /// matched.
    /// </summary>
    private static IPermissionsService permissions(RIAPage page)
    {
        var settings = new SettingsModel();
        settings.AppPages.Add(page);
        var builder = new ContainerBuilder();
        builder.RegisterInstance(settings);
        // Both providers are registered under the same interface; Autofac keeps every
        // registration, so a consumer that resolves the collection receives both.
        builder.RegisterType<IndexingPagePermissionProvider>().As<ILegacyPermissionProvider>();
        builder.RegisterType<IndexingPageProvider>().As<ILegacyPermissionProvider>();
        builder.RegisterType<LegacyPermissionsRepository>().As<IPermissionsRepository>();
        builder.RegisterType<IndexingPageManage>().As<PriraTor.WebApps.Authorization.Executors.IPermissionExecutor>();
        builder.RegisterType<IndexingPageActionDelete>().As<PriraTor.WebApps.Authorization.Executors.IPermissionExecutor>();
        // The instances take the directory service only to list authorised users.
        builder.Register(c => new IndexingPageManage.Instance(c.Resolve<IPermissionsRepository>(), null));
        builder.Register(c => new IndexingPageActionDelete.Instance(c.Resolve<IPermissionsRepository>(), null));
        builder.RegisterType<IntrospectivePermissionsService>().As<IPermissionsService>();
        return builder.Build().Resolve<IPermissionsService>();
    }

    /// <summary>
    /// A principal whose only claim is the name. Giving a non-empty authentication type makes
    /// ClaimsIdentity report the identity as authenticated.
    /// </summary>
    private static ClaimsPrincipal user(string name) =>
        new(new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, name) }, "test"));

    [Fact]
    public void Managers_manage_and_deleting_follows_the_page_switches()
    {
        // Local factory: each call yields a new page with id 3, one user-level entry, one
        // manager-level entry and manager deletion always on. Only the user delete switch varies
        // between calls.
        RIAPage page(bool usersDelete) 
        {
            var p = new RIAPage { Id = "3", Name = "Invoices", DeleteAllowUsers = usersDelete, DeleteAllowManagers = true };
            p.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "alice", Permission = PermissionLevel.User });
            p.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "mona", Permission = PermissionLevel.Manager });
            return p;
        }
        // One resource is used for both services; its id must be 3 to match the page built above.
        var resource = IndexingResource.ForPage("3");

        // Two independent services, one for each switch value, so a single table can compare their
        // answers.
        var closed = permissions(page(usersDelete: false));
        var open = permissions(page(usersDelete: true));

        // Each tuple is (manage, delete with the user switch off, delete with it on). The
        // user-level entry gets (false, false, true): it cannot manage and may delete only when
        // users may. The manager-level entry gets (true, true, true) because manager deletion is
        // on in both pages.
        Assert.Equal(new[] { (false, false, true), (true, true, true) },
            new[] { "alice", "mona" }.Select(n => (
                closed.Authorize(user(n), resource, Manage),
                closed.Authorize(user(n), resource, Delete),
                open.Authorize(user(n), resource, Delete))));
    }

    [Fact]
    public void A_manager_views_a_page_through_the_people_she_manages_only_while_it_is_enabled()
    {
        // An in-memory SQLite database exists only while its connection is open. The connection is
        // therefore opened before EnsureCreated and kept for the whole test; closing it would
        // discard the schema and the profiles.
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        using var context = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(connection).Options);
        context.Database.EnsureCreated();
        context.Profiles.Add(new Profile { IdentityId = "mona", Email = "mona@example.test" });
        // The second profile names the first as its manager. The profile manager service follows
        // this link when the view executor checks the page.
        context.Profiles.Add(new Profile { IdentityId = "alice", Email = "alice@example.test", Manager = "mona" });
        context.SaveChanges();

        // Builds a container for one value of the page's Enabled flag and asks whether the manager
        // may view the page. Only the view executor is registered, and its instance gets a profile
        // manager service over the test's shared context.
        bool monaViews(bool enabled)
        {
            var page = new RIAPage { Id = "3", Name = "Invoices", Enabled = enabled };
            // Only the report has an entry; the manager is not listed on the page.
            page.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "alice", Permission = PermissionLevel.User });
            var settings = new SettingsModel();
            settings.AppPages.Add(page);
            var builder = new ContainerBuilder();
            builder.RegisterInstance(settings);
            builder.RegisterType<IndexingPagePermissionProvider>().As<ILegacyPermissionProvider>();
            builder.RegisterType<IndexingPageProvider>().As<ILegacyPermissionProvider>();
            builder.RegisterType<LegacyPermissionsRepository>().As<IPermissionsRepository>();
            builder.RegisterType<IndexingPageViewPermissionExecutor>().As<PriraTor.WebApps.Authorization.Executors.IPermissionExecutor>();
            builder.Register(c => new IndexingPageViewPermissionExecutor.Instance(c.Resolve<IPermissionsRepository>(), null,
                new ProfileManagerService(context, settings)));
            builder.RegisterType<IntrospectivePermissionsService>().As<IPermissionsService>();
            // The container is disposed after each call; the SQLite context outlives it because
            // the test owns it.
            using var container = builder.Build();
            return container.Resolve<IPermissionsService>().Authorize(user("mona"), IndexingResource.ForPage("3"), View);
        }

        // Mona has no entry of her own; she sees the page through alice, whom she manages, and a
        // disabled page's denial holds for her as for everyone.
        Assert.True(monaViews(enabled: true));
        Assert.False(monaViews(enabled: false));
    }
}
