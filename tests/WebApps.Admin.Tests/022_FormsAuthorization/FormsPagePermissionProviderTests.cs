/*
 * Checks which permission entries the forms page provider gives for one page's resource and the
 * view operation, reading pages from settings through a Lazy. A page that needs sign-in yields
 * per-user grants and denials, an open page yields a global grant, and maintenance mode leaves
 * only role entries.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.App.Forms.Authorization.Providers;
using PriraTor.WebApps.Authorization.Agents;

namespace WebApps.Admin.Tests.FormsAuthorization;

public class FormsPagePermissionProviderTests
{
    private const string Resource = "http://webapps.prirator.com/resource/forms/page#leave";
    private const string View = "http://webapps.prirator.com/authorization/operations/forms/page#view";

    [Fact]
    public void A_page_that_needs_sign_in_grants_view_to_its_users_and_denies_its_denied()
    {
        var page = new DFAPage { Id = "leave", Enabled = true, RequiresAuthentication = true };
        page.Permissions.AllowedUsers.Add(new() { UserName = "jo", Permission = PermissionLevel.User });
        // PermissionLevel.None still yields an entry for al: an explicit deny of view.
        page.Permissions.AllowedUsers.Add(new() { UserName = "al", Permission = PermissionLevel.None });
        var settings = new SettingsModel();
        settings.AppPages.Add(page);

        var permissions = new FormsPagePermissionProvider(new Lazy<SettingsModel>(settings)).Get(Resource).ToList();

        Assert.Contains(permissions, p => p.Agent is UserAgent { UserId: "jo" } && p.Operation == View && p.Grant);
        Assert.Contains(permissions, p => p.Agent is UserAgent { UserId: "al" } && p.Operation == View && !p.Grant);
        Assert.DoesNotContain(permissions, p => p.Agent is GlobalAgent && p.Grant);
    }

    [Fact]
    public void An_open_page_lets_everyone_view_until_maintenance_mode_leaves_it_to_administrators()
    {
        var settings = new SettingsModel();
        settings.AppPages.Add(new DFAPage { Id = "leave", Enabled = true });
        var provider = new FormsPagePermissionProvider(new Lazy<SettingsModel>(settings));

        Assert.Contains(provider.Get(Resource), p => p.Agent is GlobalAgent && p.Operation == View && p.Grant);
        // A resource naming a page that settings don't hold yields no entries at all.
        Assert.Empty(provider.Get("http://webapps.prirator.com/resource/forms/page#other"));

        // This is changed after the provider was built, and the Lazy holds the same settings
        // object, so the next Get sees maintenance mode.
        settings.GeneralSettings.InMaintenanceMode = true;
        Assert.All(provider.Get(Resource), p => Assert.IsType<RoleAgent>(p.Agent));
    }
}
