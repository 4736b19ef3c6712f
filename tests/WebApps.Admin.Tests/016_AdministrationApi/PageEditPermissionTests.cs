/*
 * Tests the page field endpoints and page ordering, with the edit permission decided from a
 * settings file the constructor writes. That file turns on front-end field editing and holds an
 * RIAPage "invoices" with a date field "due" and a DFAPage "leave" owned by "clerk". It also lists
 * "clerk" as another admin with the page and edit-owner permissions. Each step builds a provider
 * through servicesFor for one user and its roles, and then checks the result by reading the file
 * again with newSettings. The cases cover reading and renaming a field, refusal of a page the
 * clerk does not own, the summary flag surviving a round trip, reordering and moving that leave
 * unowned pages in place, and four validation rule types saved and read back.
 */
using System.IO.Abstractions;
using System.Net;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.API.Controllers.Apps;
using PriraTor.WebApps.Administration.API.Models.Pages;
using PriraTor.WebApps.Administration.API.Requests.Pages;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Permissions;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Contracts;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using ApiFields = PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using StoredFields = PriraTor.WebApps.Administration.Fields;
using StoredRules = PriraTor.WebApps.Administration.Validation.Fields;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The apps controller's page field endpoints (AdministrationAppsController) and the page order (the set
/// order request and the page service's move) through their handlers, with the page edit permission
/// decided by 017's AppPageOwnerPermissionExecutor over a settings file made for the test: the built-in
/// admin edits any page, an edit-owner admin only the pages it owns.
/// </summary>
public sealed class PageEditPermissionTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance per test, so every test starts from a freshly written settings
    /// file in its own folder.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("admin-page-edit-").FullName;

    public PageEditPermissionTests()
    {
        var settings = newSettings();
        // Front-end field editing is turned on in the settings written to the file.
        settings.Cached.GeneralSettings.EnableFrontEndFieldEditing = true;
        settings.Cached.AppPages.Add(new RIAPage { Id = "invoices", Name = "Invoices",
            Fields = [new StoredFields.DateField { FieldName = "due", DisplayName = "Due" }] });
        var leave = new DFAPage { Id = "leave", Name = "Leave" };
        leave.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "clerk", Permission = PermissionLevel.Owner });
        settings.Cached.AppPages.Add(leave);
        // The clerk is listed among the other admins at User level and given the permission
        // strings "apppages.pages" and "apppages.pages.editowner".
        settings.Cached.AdminPermissions.OtherAdminUsers.AllowedUsers.Add(new AllowedUsers { UserName = "clerk", Permission = PermissionLevel.User });
        settings.Cached.AdminPermissions.OtherAdminUserAccess.Add(new AdminUserPermissions
            { UserId = "clerk", Type = "user", Permissions = ["apppages.pages", "apppages.pages.editowner"] });
        // A constructor cannot await, so the save is waited on synchronously, and the file exists
        // before any test builds a provider.
        settings.Save(true).GetAwaiter().GetResult();
    }

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Each call reads the file afresh, so it sees what earlier saves wrote.
    /// </summary>
    private SettingsManager newSettings() =>
        new(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), new FileSystem(), null);

    /// <summary>
    /// The principal carries a NameIdentifier claim for userId and one Role claim per entry in
    /// roles. Each call builds a new provider over a new settings manager, so it starts from the
    /// file's current content.
    /// </summary>
    private ServiceProvider servicesFor(string userId, params string[] roles)
    {
        var settings = newSettings();
        var admins = new AdminPermissionService(settings);
        return new ServiceCollection()
            .AddSingleton(settings)
            .AddSingleton<IFileSystem>(new FileSystem())
            .AddSingleton<ILoggerFactory>(NullLoggerFactory.Instance)
            .AddTransient(typeof(ILogger<>), typeof(Logger<>))
            .AddSingleton<IPrincipal>(new ClaimsPrincipal(new ClaimsIdentity(
                [new Claim(ClaimTypes.NameIdentifier, userId), .. roles.Select(r => new Claim(ClaimTypes.Role, r))], "test")))
            .AddSingleton<IAdminPermissionService>(admins)
            .AddSingleton<IPermissionsService>(new IntrospectivePermissionsService(
                [new AppPageOwnerPermissionExecutor(settings, admins)]))
            .AddSingleton<IFieldPostMapStrategy, FieldPostMapStrategy>()
            .AddSingleton<IExportService, JsonExportService>()
            .AddSingleton<ExportBundleFactory>()
            .AddSingleton<IPageCloner<IAppPage>, FormsPageCloner>()
            .AddSingleton<IPageCloner<IAppPage>, IndexingPageCloner>()
            .AddSingleton<IPageCloner, PageCloner>()
            .AddSingleton<IPageService, LegacyPageService>()
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(AdministrationAppsController).Assembly))
            .BuildServiceProvider();
    }

    [Fact]
    public async Task Admin_gets_and_updates_a_pages_fields_and_an_edit_owner_admin_is_refused_a_page_it_does_not_own()
    {
        using (var admin = servicesFor("admin"))
        {
            var apps = new AdministrationAppsController(admin.GetRequiredService<IMediator>());
            var fields = (ApiFields.Field[])((OkObjectResult)await apps.GetPageFields("invoices")).Value!;
            Assert.Equal([("due", "Due")], fields.Select(f => (f.Id, f.Name)));

            // Index 0 is the only field on "invoices", and this call renames it from "Due" to "Due
            // date".
            var updated = await apps.UpdateFieldedPageField("invoices", 0, new ApiFields.DateField { Id = "due", Name = "Due date" }, default);
            Assert.Equal(true, ((OkObjectResult)updated).Value);
        }

        // The new display name is read from the file through a new manager, which shows that the
        // update was saved.
        var stored = Assert.IsType<RIAPage>(newSettings().Cached.AppPages.Single(p => p.Id == "invoices"));
        Assert.Equal("Due date", Assert.Single(stored.Fields).DisplayName);

        using var clerk = servicesFor("clerk");
        var clerkApps = new AdministrationAppsController(clerk.GetRequiredService<IMediator>());
        // The clerk may read the fields of "leave" because it is that page's owner.
        Assert.IsType<OkObjectResult>(await clerkApps.GetPageFields("leave"));
        // "invoices" has no owner entry for the clerk, so the request throws HttpResponseException
        // with status 401.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => clerkApps.GetPageFields("invoices"));
        Assert.Equal((int)HttpStatusCode.Unauthorized, refused.Status);
    }

    [Fact]
    public async Task A_fields_summary_flag_is_kept_when_the_field_is_read_and_saved_back()
    {
        // This manager reads the file the constructor saved, so saving it again keeps "invoices"
        // and "leave" and adds "claims" after them.
        var settings = newSettings();
        settings.Cached.AppPages.Add(new RIAPage { Id = "claims", Name = "Claims",
            Fields = [new StoredFields.DateField { FieldName = "lodged", DisplayName = "Lodged", ShowInSummary = true }] });
        await settings.Save(true);

        using (var admin = servicesFor("admin"))
        {
            var apps = new AdministrationAppsController(admin.GetRequiredService<IMediator>());
            // The same field object is read, renamed and sent back. ShowInSummary survives only if
            // it is mapped both on the way out and on the way in.
            var field = Assert.Single((ApiFields.Field[])((OkObjectResult)await apps.GetPageFields("claims")).Value!);
            field.Name = "Lodged on";
            Assert.Equal(true, ((OkObjectResult)await apps.UpdateFieldedPageField("claims", 0, field, default)).Value);
        }

        var stored = Assert.Single(Assert.IsType<RIAPage>(newSettings().Cached.AppPages.Single(p => p.Id == "claims")).Fields);
        Assert.Equal(("Lodged on", true), (stored.DisplayName, stored.ShowInSummary));
    }

    [Fact]
    public async Task An_edit_owner_admin_reordering_or_moving_its_pages_keeps_the_pages_it_does_not_own()
    {
        var settings = newSettings();
        // "travel" is added after the constructor's pages, so the file's order becomes invoices,
        // leave, travel, and the clerk owns the last two.
        var travel = new DFAPage { Id = "travel", Name = "Travel" };
        travel.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "clerk", Permission = PermissionLevel.Owner });
        settings.Cached.AppPages.Add(travel);
        await settings.Save(true);

        // The request lists only the clerk's pages, travel then leave. The unowned "invoices"
        // keeps its place, so [invoices, leave, travel] becomes [invoices, travel, leave].
        using (var clerk = servicesFor("clerk", NorvetraRoles.AdministratorEditOwner))
            await clerk.GetRequiredService<IMediator>().Send(new SetPagesOrderRequest([new AppPageModel { Id = "travel" }, new AppPageModel { Id = "leave" }]));
        Assert.Equal(["invoices", "travel", "leave"], newSettings().Cached.AppPages.Select(p => p.Id));

        // Starting from [invoices, travel, leave], moving "leave" with "travel" as the target
        // returns true and gives [invoices, leave, travel], which puts "leave" ahead of "travel".
        using (var clerk = servicesFor("clerk", NorvetraRoles.AdministratorEditOwner))
            Assert.True(clerk.GetRequiredService<IPageService>().MovePage("leave", "travel"));
        Assert.Equal(["invoices", "leave", "travel"], newSettings().Cached.AppPages.Select(p => p.Id));
    }

    [Fact]
    public async Task A_fields_confidence_likert_rating_and_comparison_rules_are_saved_and_read_back()
    {
        // The field keeps the id "due", so sending it at index 0 replaces the only field on
        // "invoices".
        var field = new ApiFields.DateField { Id = "due", Name = "Due" };
        // Four rule types are given in this order, so that both the order and each type's own data
        // can be checked after the round trip.
        field.FieldValidationSettings.Rules.AddRange([
            new ConfidenceFieldValidationModel { Name = "Sure", Enabled = true, MinimumConfidenceLevel = 0.8m },
            new LikertFieldValidationModel { Name = "Agree", Validator = "agree" },
            new RatingFieldValidationModel { Name = "Stars", Validator = "3" },
            new ComparisonFieldValidationModel { Name = "After", ComparisonChecks = [new ComparisonValidationModel { Input = "due", Comparison = ">", Target = "today" }] }]);
        using (var admin = servicesFor("admin"))
        {
            var apps = new AdministrationAppsController(admin.GetRequiredService<IMediator>());
            Assert.Equal(true, ((OkObjectResult)await apps.UpdateFieldedPageField("invoices", 0, field, default)).Value);
        }

        var rules = Assert.Single(Assert.IsType<RIAPage>(newSettings().Cached.AppPages.Single(p => p.Id == "invoices")).Fields).FieldValidationSettings.Rules;
        Assert.Equal(["Sure", "Agree", "Stars", "After"], rules.Select(r => r.Name));
        // The stored confidence rule keeps the decimal 0.8m exactly, and the comparison rule keeps
        // its single ">" check.
        Assert.Equal(0.8m, Assert.IsType<StoredRules.ConfidenceFieldValidation>(rules[0]).MinimumConfidenceLevel);
        Assert.Equal(">", Assert.Single(Assert.IsType<StoredRules.ComparisonFieldValidation>(rules[3]).ComparisonChecks).Comparison);
    }
}
