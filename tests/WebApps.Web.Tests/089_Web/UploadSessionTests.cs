/*
 * Drives the uploads page the way its controller would, but without an HTTP request. ensurePage
 * adds a page with a numeric field and a date field to the shared app's cached settings and saves
 * them. signedInScope then signs in the page's user, puts that request on the root accessors and
 * opens a lifetime scope. Each test calls ensurePage before signedInScope and sends every request
 * through the mediator resolved from that scope. One test renders the page's view and reads its
 * field data. The other uploads a file into a session, lists it, reads its thumbnail and asks for
 * a session that does not exist.
 */
using System.Net;
using System.Security.Claims;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Upload;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Seedwork.API.ErrorHandling;
using PriraTor.WebApps.Web.Models.Apps.Uploads;
using PriraTor.WebApps.Web.Requests.Apps.Uploads;

namespace WebApps.Web.Tests;

/// <summary>The uploads page behind the licence (which the unlicensed app refuses, see LayoutTests): its numeric and date
/// fields drawn, and a session's files listed and their thumbnails, through the app's mediator as its controller sends
/// them.</summary>
[Collection("Web app")]
public class UploadSessionTests(WebApp app)
{
    /// <summary>
    /// ensurePage adds a page only when no cached page has this id, so both tests, in either order,
    /// share one page.
    /// </summary>
    private const string PageId = "session-upload";

    [Fact]
    public async Task An_upload_page_with_a_numeric_and_a_date_field_draws_both_with_their_defaults()
    {
        await ensurePage();
        await using var scope = signedInScope();
        // The request returns the model the view is drawn with, and it also carries the session id
        // that the second test uses.
        var model = await scope.Resolve<IMediator>().Send(new GetUploadFilesRequest(PageId));

        // A null executing path needs an app-relative view path; the final true marks it as a main
        // page.
        var view = scope.Resolve<ICompositeViewEngine>().GetView(null, "/Views/Apps/Uploads/Index.cshtml", true);
        Assert.True(view.Success);
        var http = scope.Resolve<IHttpContextAccessor>().HttpContext!;
        var writer = new StringWriter();
        var viewData = new ViewDataDictionary<MainUploadModel>(new EmptyModelMetadataProvider(), new ModelStateDictionary()) { Model = model };
        await view.View.RenderAsync(new ViewContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), view.View, viewData,
            scope.Resolve<ITempDataDictionaryFactory>().GetTempData(http), writer, new HtmlHelperOptions()));
        // The rendered output is HTML-encoded, so decoding turns the quote entities back into
        // quotes and lets the field data be matched as plain JSON text.
        var html = WebUtility.HtmlDecode(writer.ToString());

        // Amount has no value of its own, so its default 12 also appears as its selected value.
        Assert.Matches("\"fieldName\":\"Amount\",\"displayName\":\"Amount\",\"fieldType\":\"Numeric\",\"fieldValue\":null,\"selectedValue\":\"12\",\"defaultValue\":\"12\"", html);
        // Assert.Matches takes a pattern, and the alternation accepts either spelling of the date
        // type.
        Assert.Matches("\"fieldName\":\"Due\",\"displayName\":\"Due\",\"fieldType\":\"(Date|DATE)\"", html);
        Assert.Contains("\"format\":\"dd/mm/yyyy\"", html);
    }

    [Fact]
    public async Task A_file_uploaded_into_a_session_is_listed_with_it_and_has_a_thumbnail()
    {
        await ensurePage();
        await using var scope = signedInScope();
        var mediator = scope.Resolve<IMediator>();
        var session = (await mediator.Send(new GetUploadFilesRequest(PageId))).Session;
        // The 100 bytes run 0 to 99, which is longer than the 64 the thumbnail keeps, so the check
        // below also shows the cut.
        var content = Enumerable.Range(0, 100).Select(i => (byte)i).ToArray();
        // The name ends in WebApp.TestThumbnailExtension, the extension whose thumbnails the
        // comment below ties to the test generator.
        await mediator.Send(new UploadFilesRequest(PageId, session, "scan" + WebApp.TestThumbnailExtension, new MemoryStream(content)));

        // The session is new, so the one upload must be its only file, listed with its full size
        // of 100.
        var listed = Assert.Single((await mediator.Send(new GetSessionFilesRequest(PageId, session))).Files);
        Assert.Equal("scan" + WebApp.TestThumbnailExtension, listed.Name);
        Assert.Equal(100, listed.Size);

        using var thumbnail = await mediator.Send(new GetSessionFileThumbnailRequest(PageId, session, listed.Name));
        Assert.Equal("image/jpeg", thumbnail.ContentType);
        // The test generator draws a document's first 64 bytes as its thumbnail.
        Assert.Equal(content.Take(64), ((MemoryStream)thumbnail.Data).ToArray());

        // An unknown session surfaces as an HttpResponseException carrying 404, not as an empty
        // list.
        var missing = await Assert.ThrowsAsync<HttpResponseException>(() => mediator.Send(new GetSessionFilesRequest(PageId, "no-such-session")));
        Assert.Equal(HttpStatusCode.NotFound, (HttpStatusCode)missing.Status);
    }

    /// <summary>The upload page (added once to the shared app) and its user.</summary>
    private async Task ensurePage()
    {
        // These credentials must match the ones signedInScope validates.
        await RunUsers.Ensure(app, "upload-user", "Upload-Pass-1");
        var settings = app.Host.Services.GetRequiredService<ILifetimeScope>().Resolve<SettingsManager>();
        // The check and the add sit under one lock so that two callers cannot both add the page.
        lock (settings)
        {
            if (settings.Cached.AppPages.All(p => p.Id != PageId))
            {
                settings.Cached.AppPages.Add(new FUAPage
                {
                    Id = PageId, Name = "Session uploads", SessionsDirectory = Path.Combine(app.Folder, "uploads", PageId),
                    Fields =
                    {
                        new NumericField { FieldName = "Amount", DisplayName = "Amount", FieldType = FieldTypes.Numeric, DefaultValue = "12", ReadOnly = true },
                        new DateField { FieldName = "Due", DisplayName = "Due", FieldType = FieldTypes.Date }
                    }
                });
            }
        }
        // The save runs on every call, outside the lock, even when the page was already there.
        await settings.Save();
    }

    /// <summary>A scope for a signed-in user's request (as the controller's, behind the licence); not async, so that the
    /// accessors' request state stays with the caller.</summary>
    private ILifetimeScope signedInScope()
    {
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        // The test fails here rather than later if the user cannot be validated.
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("upload-user", "Upload-Pass-1", out var principal));
        var http = new DefaultHttpContext { User = (ClaimsPrincipal)principal };
        // The context is set on the root accessor before the child scope is begun, so code in the
        // scope that reads the accessor sees this signed-in request.
        root.Resolve<IHttpContextAccessor>().HttpContext = http;
        var scope = root.BeginLifetimeScope();
        // Services resolved through the request come from the same scope the test resolves from.
        http.RequestServices = new AutofacServiceProvider(scope);
        http.SetEndpoint(new Endpoint(null, null, "upload page"));
        // The action context accessor gets a context over the same request.
        root.Resolve<IActionContextAccessor>().ActionContext = new ActionContext(http, new RouteData(), new ActionDescriptor());
        return scope;
    }
}
