/*
 * Builds a container that joins the forms template requests, the page locator, a filesystem
 * template service rooted in a temporary folder, and permission checks over an in-memory settings
 * model with one forms page. Each Send opens a new scope, sets that scope's CurrentUser, and sends
 * through the scope's mediator, so the IPrincipal the handlers receive is the user the test names.
 * Setup runs in InitializeAsync, and DisposeAsync releases the provider before it deletes the
 * folder.
 */
using System.IO.Abstractions;
using System.Security.Claims;
using System.Security.Principal;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.App.Forms.API.Models;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.App.Forms.Authorization.Executors;
using PriraTor.WebApps.App.Forms.Authorization.Providers;
using PriraTor.WebApps.Authorization;
using PriraTor.WebApps.Authorization.Executors;
using PriraTor.WebApps.Authorization.Legacy;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Forms;
using PriraTor.WebApps.Forms.Templates;
using PriraTor.WebApps.Forms.Templates.Queries;

namespace WebApps.Admin.Tests.FormsApi;

/// <summary>
/// A forms page's templates as the web app joins them: the forms API's template requests (021) through
/// MediatR, the forms template commands and query (051) and the template folders of 053's
/// FilesystemTemplateService.
/// </summary>
public sealed class FormTemplatesTests : IAsyncLifetime
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"form-templates-{Guid.NewGuid():N}");
    /// <summary>
    /// The settings live only in memory. The page management service and the permission provider
    /// both read this one model.
    /// </summary>
    private readonly SettingsModel _settings = new();
    /// <summary>
    /// Assigned in InitializeAsync, which xUnit runs before each test.
    /// </summary>
    private ServiceProvider _services;

    public Task InitializeAsync()
    {
        Directory.CreateDirectory(_root);
        var page = new DFAPage { Id = "leave", Name = "Leave", Enabled = true, RequiresAuthentication = true };
        // jo is given Manager permission on the leave page, and every request in these tests is
        // sent as jo.
        page.Permissions.AllowedUsers.Add(new() { UserName = "jo", Permission = PermissionLevel.Manager });
        _settings.AppPages.Add(page);

        var services = new ServiceCollection();
        // Handlers come from two assemblies: the one that holds TokenGenerator and the one that
        // holds the template requests.
        services.AddMediatR(c => c.RegisterServicesFromAssemblies(typeof(TokenGenerator).Assembly, typeof(CreateTemplateRequest).Assembly));
        services.AddSingleton<ILoggerFactory>(NullLoggerFactory.Instance);
        // An open generic registration lets any ILogger<T> resolve through the null logger
        // factory.
        services.AddTransient(typeof(ILogger<>), typeof(Logger<>));
        services.AddSingleton(Authorization());
        services.AddSingleton<IPageManagementService>(new LegacyPageManagementService(_settings));
        services.AddSingleton<IPageLocator<IFormsPage>, FormsPageLocator>();
        // Templates are stored per page, as templates/<page id>/<template id>/template.xml, which
        // the first test checks on disk.
        services.AddTransient<ITemplateService>(sp => new FilesystemTemplateService(Path.Combine(_root, "templates"), new FileSystem(),
            sp.GetRequiredService<IPageLocator<IFormsPage>>(), new XmlTemplateReader()));
        services.AddScoped<CurrentUser>();
        // IPrincipal is read from the scope's CurrentUser when it is resolved, so CurrentUser must
        // be set before the mediator resolves the handlers that take it.
        services.AddScoped<IPrincipal>(sp => sp.GetRequiredService<CurrentUser>().Principal);
        _services = services.BuildServiceProvider();
        return Task.CompletedTask;
    }

    public async Task DisposeAsync()
    {
        await _services.DisposeAsync();
        Directory.Delete(_root, true);
    }

    [Fact]
    public async Task An_empty_template_is_created_listed_read_and_deleted_in_the_pages_template_folder()
    {
        var created = await Send("jo", new CreateTemplateRequest("leave", new CreateTemplatePayload { Name = "Annual leave" }));

        Assert.Equal("Annual leave", created.Name);
        // The template's id names its folder under the page's id.
        var folder = Path.Combine(_root, "templates", "leave", created.Id);
        Assert.True(File.Exists(Path.Combine(folder, "template.xml")));

        var listed = Assert.Single(await Send("jo", new GetTemplatesRequest("leave")));
        Assert.Equal((created.Id, "Annual leave"), (listed.Id, listed.Name));

        // GetTemplate takes the id as a Guid, while the other requests take it as a string.
        var template = await Send("jo", new GetTemplate("leave", Guid.Parse(created.Id)));
        Assert.Equal("Annual leave", template.Name);
        Assert.Empty(template.Attachments);
        Assert.Empty(template.Metadata);

        // The delete request carries its own principal in addition to the scope's.
        await Send("jo", new DeleteTemplateRequest("leave", created.Id, Principal("jo")));

        Assert.False(Directory.Exists(folder));
        Assert.Empty(await Send("jo", new GetTemplatesRequest("leave")));
    }

    [Fact]
    public async Task Deleting_a_template_the_page_does_not_have_is_refused_and_leaves_its_templates()
    {
        var kept = await Send("jo", new CreateTemplateRequest("leave", new CreateTemplatePayload { Name = "Sick leave" }));

        // An unknown template id throws InvalidOperationException with this message rather than an
        // HTTP status, and the kept template survives.
        var refused = await Assert.ThrowsAsync<InvalidOperationException>(() =>
            Send("jo", new DeleteTemplateRequest("leave", Guid.NewGuid().ToString(), Principal("jo"))));

        Assert.Equal("Could not find existing template", refused.Message);
        Assert.Equal(kept.Id, Assert.Single(await Send("jo", new GetTemplatesRequest("leave"))).Id);
    }

    private async Task<T> Send<T>(string user, IRequest<T> request)
    {
        using var scope = _services.CreateScope();
        // Set before the mediator is resolved, so the scoped IPrincipal factory returns this user.
        scope.ServiceProvider.GetRequiredService<CurrentUser>().Principal = Principal(user);
        return await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    private async Task Send(string user, IRequest request)
    {
        using var scope = _services.CreateScope();
        scope.ServiceProvider.GetRequiredService<CurrentUser>().Principal = Principal(user);
        await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request);
    }

    /// <summary>
    /// A non-empty authentication type makes the identity authenticated, and the Name claim
    /// supplies its user name.
    /// </summary>
    private static ClaimsPrincipal Principal(string user) =>
        new(new ClaimsIdentity([new Claim(ClaimTypes.Name, user)], "test"));

    /// <summary>The forms page executors of 022 over the page's permissions, as the web app registers them.</summary>
    private IPermissionsService Authorization()
    {
        // The permission provider reads page permissions from the settings model through a Lazy
        // wrapper.
        var permissions = new LegacyPermissionsRepository([new FormsPagePermissionProvider(new Lazy<SettingsModel>(_settings))]);
        // authz is declared before it is assigned so the executor factories can capture it. The
        // factories read it when they run, after the assignment below.
        IPermissionsService authz = null;
        authz = new IntrospectivePermissionsService(new IPermissionExecutor[]
        {
            new FormsPageManagePermissionExecutor(() => new FormsPageManagePermissionExecutor.Instance(permissions, null, authz)),
            new FormsPageOverviewPermissionExecutor(() => new FormsPageOverviewPermissionExecutor.Instance(permissions, null, authz)),
            new FormsPageViewPermissionExecutor(() => new FormsPageViewPermissionExecutor.Instance(permissions, null))
        });
        return authz;
    }

    /// <summary>The signed-in user of a request scope.</summary>
    private sealed class CurrentUser
    {
        public IPrincipal Principal { get; set; }
    }
}
