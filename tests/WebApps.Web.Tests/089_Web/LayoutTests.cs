/*
 * Checks the shared layout's HTML for anonymous, signed-in and administrator users, and renders
 * the uploads view directly because its route redirects to the licence status. Both tests first
 * ensure a shared upload page exists in the cached settings. The second test validates the user's
 * credentials itself, builds a DefaultHttpContext with Autofac request services and an endpoint,
 * sets it on the accessor, then sends the upload request through the mediator and renders the
 * Razor view by path into a string.
 */
using System.Net;
using System.Security.Claims;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Web.Models.Apps.Uploads;
using PriraTor.WebApps.Web.Requests.Apps.Uploads;

namespace WebApps.Web.Tests;

/// <summary>089's layout with its app switcher and admin navigation on the started app's home page, and the uploads page,
/// which the unlicensed app sends to the licence status, drawn behind that check.</summary>
[Collection("Web app")]
public class LayoutTests(WebApp app)
{
    /// <summary>An upload page of the settings (added once to the shared app), its sessions in the run's folder.</summary>
    internal static async Task EnsureUploadPage(WebApp app)
    {
        // Locking the resolved settings object serialises the check and the add between callers
        // holding that same instance, and the early return makes repeat calls add nothing.
        await using var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope();
        var settings = scope.Resolve<SettingsManager>();
        lock (settings)
        {
            if (settings.Cached.AppPages.Any(p => p.Id == "layout-upload"))
                return;
            // The page accepts only names ending in .pdf and has one time field; the rendering
            // test looks for these values in the HTML.
            settings.Cached.AppPages.Add(new FUAPage
            {
                Id = "layout-upload", Name = "Layout uploads", OutputButtonText = "Send them",
                SessionsDirectory = Path.Combine(app.Folder, "uploads", "sessions"),
                RestrictFileTypes = true, RestrictFileTypesRegex = @"\.pdf$",
                Fields = { new TimeField { FieldName = "Arrival", DisplayName = "Arrival", FieldType = FieldTypes.Time } }
            });
        }
        // The save runs after the lock, since C# does not allow await inside a lock statement.
        await settings.Save();
    }

    [Fact]
    public async Task The_home_page_draws_the_app_switcher_for_a_user_with_pages_and_the_admin_navigation_for_an_administrator_only()
    {
        await EnsureUploadPage(app);
        // An anonymous client must get neither the switcher nor any admin nav item.
        using (var anonymous = app.Client())
        {
            var html = await anonymous.GetStringAsync("/");
            Assert.DoesNotContain("id=\"app-switcher-dropdown\"", html);
            Assert.DoesNotContain("class=\"nav-item\"", html);
        }

        // A signed-in non-administrator sees the switcher, pointed at the pages API, but no admin
        // navigation.
        var (user, _) = await RunUsers.SignedIn(app, "layout-user", "Layout-Pass-1");
        using (user)
        {
            var html = await user.GetStringAsync("/");
            Assert.Contains("id=\"app-switcher-dropdown\"", html);
            Assert.Contains("window.appSwitcherBaseUrl = \"/api/pages\"", html);
            Assert.DoesNotContain("class=\"nav-item\"", html);
            // The switcher's items: the pages the user may view, from the URL the switcher is given.
            var apps = JArray.Parse(await user.GetStringAsync("/api/pages"));
            // The upload page added above must be listed with type FUA.
            Assert.Contains(apps, p => (string?)p["id"] == "layout-upload" && (string?)p["type"] == "FUA");
        }

        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // An administrator gets the switcher plus the App Pages and Admin Actions navigation
            // entries.
            var html = await admin.GetStringAsync("/");
            Assert.Contains("id=\"app-switcher-dropdown\"", html);
            Assert.Contains("<font-awesome-icon class=\"feather\" icon=\"clone\"></font-awesome-icon>&nbsp;App Pages", html);
            Assert.Contains("&nbsp;Admin Actions", html);
        }
    }

    [Fact]
    public async Task Behind_the_licence_the_uploads_page_draws_its_upload_component_with_a_new_session_and_the_page_fields()
    {
        await EnsureUploadPage(app);
        var (user, _) = await RunUsers.SignedIn(app, "layout-user", "Layout-Pass-1");
        using (user)
        {
            // Only the path of the Location header is compared, so any query string on the
            // redirect is ignored.
            var refused = await user.GetAsync("/app/upload/page/layout-upload");
            Assert.Equal(HttpStatusCode.Redirect, refused.StatusCode);
            Assert.Equal("/License/Status", refused.Headers.Location!.OriginalString.Split('?')[0]);
        }

        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        // The credentials are validated directly to get a principal for the hand-built context.
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("layout-user", "Layout-Pass-1", out var principal));
        var http = new DefaultHttpContext { User = (ClaimsPrincipal)principal };
        // The same context is placed on the root accessor, given this scope as its request
        // services and an endpoint.
        root.Resolve<IHttpContextAccessor>().HttpContext = http;
        await using var scope = root.BeginLifetimeScope();
        http.RequestServices = new AutofacServiceProvider(scope);
        http.SetEndpoint(new Endpoint(null, null, "upload page"));

        var model = await scope.Resolve<IMediator>().Send(new GetUploadFilesRequest("layout-upload"));
        // The handler creates a session folder named by model.Session under the page's sessions
        // directory.
        Assert.True(Directory.Exists(Path.Combine(app.Folder, "uploads", "sessions", model.Session)));

        // The view is found by its absolute path, with isMainPage set to true.
        var view = scope.Resolve<ICompositeViewEngine>().GetView(null, "/Views/Apps/Uploads/Index.cshtml", true);
        Assert.True(view.Success);
        var writer = new StringWriter();
        // The model from the mediator is rendered through a full ViewContext, with temp data taken
        // from the same HTTP context, into the string writer.
        var viewData = new ViewDataDictionary<MainUploadModel>(new EmptyModelMetadataProvider(), new ModelStateDictionary()) { Model = model };
        await view.View.RenderAsync(new ViewContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), view.View, viewData,
            scope.Resolve<ITempDataDictionaryFactory>().GetTempData(http), writer, new HtmlHelperOptions()));
        var html = writer.ToString();

        Assert.Contains("<upload-files-page page-id=\"layout-upload\"", html);
        // The session id must be 32 lowercase hex characters.
        Assert.Matches("session-id=\"[0-9a-f]{32}\"", html);
        Assert.Contains("output-button-text=\"Send them\"", html);
        Assert.Contains("restrict-file-type-regex=\"\\.pdf$\"", html);
        // The page fields are written as HTML-encoded JSON, so their quotes appear as &quot;
        // entities.
        Assert.Contains("&quot;fieldType&quot;:&quot;Time&quot;", html);
    }
}
