/*
 * Covers the page list, the page delete, and refusal of a classification or dashboard page whose
 * id is already taken, all through MediatR. The constructor adds an RIAPage "invoices" and a
 * DFAPage "leave" to the in-memory settings without saving them. It then builds one provider whose
 * principal has a Role claim and whose permission service has no executors. The first test lists
 * the pages, deletes "leave" after a refused delete that named an unknown page, and reads the file
 * back. The second tries to create two pages with taken ids. Dispose releases the provider and
 * deletes the temporary folder.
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
using PriraTor.WebApps.Administration.API.Models.Apps.Classification;
using PriraTor.WebApps.Administration.API.Models.Apps.Dashboard;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields;
using PriraTor.WebApps.Administration.API.Requests.Pages;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.License;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;

namespace WebApps.Admin.Tests.AdministrationApi;

/// <summary>
/// The administration API's page list and page delete (AdministrationPagesController) through their request
/// handlers over the page service (017) and a settings file made for the test, for a full administrator.
/// </summary>
public sealed class PagesTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("admin-pages-").FullName;
    private readonly ServiceProvider _services;

    public PagesTests()
    {
        var fileSystem = new FileSystem();
        var settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), fileSystem, null);
        settings.Cached.AppPages.Add(new RIAPage { Id = "invoices", Name = "Invoices" });
        settings.Cached.AppPages.Add(new DFAPage { Id = "leave", Name = "Leave" });
        _services = new ServiceCollection()
            .AddSingleton(settings)
            .AddSingleton<IFileSystem>(fileSystem)
            .AddSingleton<ILoggerFactory>(NullLoggerFactory.Instance)
            .AddTransient(typeof(ILogger<>), typeof(Logger<>))
            .AddSingleton<IPrincipal>(new ClaimsPrincipal(new ClaimsIdentity(
                [new Claim(ClaimTypes.NameIdentifier, "admin"), new Claim(ClaimTypes.Role, "http://norvetra.prirator.com.au/security/roles/administrator")], "test")))
            .AddSingleton<IPermissionsService>(new IntrospectivePermissionsService(Array.Empty<IPermissionExecutor>()))
            .AddSingleton<IAdminPermissionService, AdminPermissionService>()
            .AddSingleton<IExportService, JsonExportService>()
            .AddSingleton<ExportBundleFactory>()
            .AddSingleton<IPageCloner<IAppPage>, FormsPageCloner>()
            .AddSingleton<IPageCloner<IAppPage>, IndexingPageCloner>()
            .AddSingleton<IPageCloner, PageCloner>()
            .AddSingleton<IPageService, LegacyPageService>()
            .AddSingleton<ILicenseService, UnlicensedService>()
            .AddSingleton<IFieldPostMapStrategy, FieldPostMapStrategy>()
            .AddMediatR(cfg => cfg.RegisterServicesFromAssembly(typeof(GetAppPagesRequest).Assembly))
            .BuildServiceProvider();
    }

    public void Dispose()
    {
        _services.Dispose();
        Directory.Delete(_root, true);
    }

    /// <summary>
    /// Each use resolves the mediator again from the same provider, so every request shares the
    /// same singleton settings.
    /// </summary>
    private IMediator mediator => _services.GetRequiredService<IMediator>();

    [Fact]
    public async Task Pages_are_listed_and_deleted_and_a_delete_naming_an_unknown_page_removes_none()
    {
        var listed = await mediator.Send(new GetAppPagesRequest());

        // "holidays" names no page. The whole request is refused with 401, and the count of 2
        // shows that "leave" was not removed either.
        var refused = await Assert.ThrowsAsync<HttpResponseException>(() => mediator.Send(new DeletePagesRequest(["leave", "holidays"])));
        Assert.Equal((int)HttpStatusCode.Unauthorized, refused.Status);
        Assert.Equal(2, (await mediator.Send(new GetAppPagesRequest())).Count);

        // Naming only the existing "leave" succeeds and returns true.
        Assert.True(await mediator.Send(new DeletePagesRequest(["leave"])));

        Assert.Equal([("invoices", "Invoices"), ("leave", "Leave")], listed.Select(p => (p.Id, p.Name)));
        // A new manager reads the file, so the single remaining "invoices" shows that the delete
        // was saved.
        var stored = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "settings.bak"), new FileSystem(), null).Cached;
        Assert.Equal(["invoices"], stored.AppPages.Select(p => p.Id));
    }

    [Fact]
    public async Task A_classification_or_dashboard_page_created_with_an_id_already_used_is_a_bad_request()
    {
        // "invoices" is already used by the RIAPage and "leave" by the DFAPage, so both create
        // calls must answer 400 with a body.
        var created = await new AdministrationAppsClassificationController(mediator).CreatePage(new ClassificationPage { Id = "invoices", Name = "Sorting" });
        var dashboard = await new AdministrationAppsDashboardController(mediator).CreatePage(new DashboardPage { Id = "leave", Name = "Figures" });

        Assert.IsType<BadRequestObjectResult>(created);
        Assert.IsType<BadRequestObjectResult>(dashboard);
        // The names are unchanged, so neither "Sorting" nor "Figures" replaced an existing page or
        // was added.
        Assert.Equal(["Invoices", "Leave"], (await mediator.Send(new GetAppPagesRequest())).Select(p => p.Name));
    }

    /// <summary>
    /// This licence service answers that every module is over its limit, and any other call throws
    /// NotSupportedException.
    /// </summary>
    private sealed class UnlicensedService : ILicenseService
    {
        public bool EnabledPagesOverModuleLimit(string moduleType) => true;
        public IModuleLicense GetModuleLicense(IModule module) => throw new NotSupportedException();
        public int GetUsedInstances(IModule module, bool enabledOnly = false) => throw new NotSupportedException();
        public (IModuleLicense license, int used) GetModuleLicenceAndEnabledUsedInstanceCount(string moduleType) => throw new NotSupportedException();
    }
}
