using System.Net;
using System.Security.Claims;
using System.Text.RegularExpressions;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Controllers.Apps;

namespace WebApps.Web.Tests;

/// <summary>
/// The forms app's screens (089's views, written for the build) as MVC runs FormsController's actions behind the DFA
/// licence: a form listed, drawn, filled in its HTML form and submitted to the Submitted page, and a form saved to the Saved page
/// whose link opens it again.
/// </summary>
[Collection("Web app")]
public class FormScreensTests(WebApp app)
{
    [Fact]
    public async Task A_form_listed_drawn_with_its_two_fields_and_posted_back_is_stored_and_shows_the_submitted_page()
    {
        var pageId = created("screens-leave", saving: false);
        await using var scope = signedIn();
        Assert.Contains($"<a href=\"/app/forms/page/{pageId}\">{pageId}</a>", await render(scope, "List", pageId, c => c.List(CancellationToken.None)));

        var html = await render(scope, "Generate", pageId, c => c.Generate(pageId));
        Assert.Contains("<label for=\"leaveType\">Type of leave</label>", html);
        Assert.Contains("<label for=\"days\">Days away</label>", html);
        var (action, form) = filled(html, "submit", ("leaveType", "Annual leave"), ("days", "3"));
        Assert.Equal($"/app/forms/forms/{pageId}/submit", action);

        var redirect = Assert.IsType<RedirectToActionResult>(await run(scope, "Submit", pageId, c => c.Submit(pageId), form));
        Assert.Equal("Submitted", redirect.ActionName);
        var submissionId = (string)redirect.RouteValues!["submissionId"]!;
        Assert.Contains("Your form was submitted.", await render(scope, "Submitted", pageId, c => c.Submitted(pageId, submissionId)));

        var submission = (await scope.Resolve<MediatR.IMediator>().Send(new PriraTor.WebApps.Forms.Submissions.Queries.SubmissionQuery(Guid.Parse(submissionId))))!;
        var stored = await scope.Resolve<IFormStorageRepository>().GetForm(submission.Form.Id, pageId, CancellationToken.None);
        Assert.Equal("Annual leave", ((SingleMetadataItem)stored.Metadata["leaveType"]).Value);
        Assert.Equal("3", ((SingleMetadataItem)stored.Metadata["days"]).Value);
    }

    [Fact]
    public async Task A_saved_form_shows_the_saved_page_whose_link_opens_it_again()
    {
        var pageId = created("screens-saved", saving: true);
        await using var scope = signedIn();

        var html = await render(scope, "Generate", pageId, c => c.Generate(pageId));
        var (_, form) = filled(html, "save", ("leaveType", "Parental leave"), ("days", "10"));
        var redirect = Assert.IsType<RedirectToActionResult>(await run(scope, "Submit", pageId, c => c.Submit(pageId), form));
        Assert.Equal("Saved", redirect.ActionName);
        var savedId = (string)redirect.RouteValues!["savedId"]!;

        var saved = await render(scope, "Saved", pageId, c => c.Saved(pageId, savedId, CancellationToken.None));
        Assert.Contains("Your form was saved.", saved);
        var link = new Uri(new Uri("http://127.0.0.1"), Regex.Match(saved, "<a class=\"saved-link\" href=\"([^\"]+)\"").Groups[1].Value);
        Assert.Equal($"/app/forms/page/{pageId}", link.AbsolutePath);
        var token = Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(link.Query)["savedToken"].ToString();

        var reopened = await render(scope, "Generate", pageId, c => c.Generate(pageId, savedToken: token));
        Assert.Contains("name=\"leaveType\" value=\"Parental leave\"", reopened);
    }

    [Fact]
    public async Task A_public_links_form_posts_to_the_public_submit_and_shows_the_submitted_page()
    {
        var link = new SharingLink { Alias = "screens-public-link", Public = true };
        created("screens-public", saving: false, link);
        await using var scope = signedIn(anonymous: true);

        var html = await render(scope, "GeneratePublic", link.Alias, c => c.GeneratePublic(link.Alias));
        var (action, form) = filled(html, "submit", ("leaveType", "Unpaid leave"), ("days", "1"));
        Assert.Equal($"/app/forms/publicForm/{link.Id}/submit", action);

        var redirect = Assert.IsType<RedirectToActionResult>(await run(scope, "SubmitPublic", link.Id.ToString(), c => c.SubmitPublic(link.Id.ToString()), form));
        Assert.Equal("Submitted", redirect.ActionName);
        Assert.Contains("Your form was submitted.", await render(scope, "Submitted", link.Id.ToString(), c => c.Submitted(link.Id.ToString(), (string)redirect.RouteValues!["submissionId"]!)));
    }

    /// <summary>A forms page with a text and a numeric field, made through the app's page service.</summary>
    private string created(string pageId, bool saving, params SharingLink[] links)
    {
        using var scope = RunUsers.AdminScope(app);
        scope.Resolve<IPageService>().CreatePage(new DFAPage
        {
            Id = pageId, Name = pageId, Enabled = true, EnableSaving = saving, Links = [..links],
            Fields = [new CustomField { FieldName = "leaveType", DisplayName = "Type of leave" }, new NumericField { FieldName = "days", DisplayName = "Days away", FieldType = FieldTypes.Numeric }]
        });
        return pageId;
    }

    /// <summary>A scope for the run's administrator's request, or an anonymous visitor's (not async, so that the accessors'
    /// request state stays with the caller).</summary>
    private ILifetimeScope signedIn(bool anonymous = false)
    {
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("admin", RunUsers.AdminPassword, out var principal));
        var http = new DefaultHttpContext { User = anonymous ? new ClaimsPrincipal(new ClaimsIdentity()) : (ClaimsPrincipal)principal };
        root.Resolve<IHttpContextAccessor>().HttpContext = http;
        var scope = root.BeginLifetimeScope();
        http.RequestServices = new AutofacServiceProvider(scope);
        http.SetEndpoint(new Endpoint(null, null, "forms"));
        return scope;
    }

    /// <summary>The action run on FormsController as MVC runs it (its route values, the posted form), behind the licence filter.</summary>
    private static async Task<ActionResult> run(ILifetimeScope scope, string action, string pageId, Func<FormsController, Task<ActionResult>> call, IFormCollection? form = null)
    {
        var http = scope.Resolve<IHttpContextAccessor>().HttpContext!;
        if (form != null)
            http.Request.Form = form;
        var context = new ControllerContext(new ActionContext(http, new RouteData(new RouteValueDictionary { ["controller"] = "Forms", ["action"] = action, ["pageId"] = pageId }),
            new ControllerActionDescriptor { ControllerName = "Forms", ActionName = action }));
        scope.Resolve<IActionContextAccessor>().ActionContext = context;
        var controller = ActivatorUtilities.CreateInstance<FormsController>(scope.Resolve<IServiceProvider>());
        controller.ControllerContext = context;
        var result = await call(controller);
        if (result is ViewResult view)
        {
            http.Response.Body = new MemoryStream();
            await view.ExecuteResultAsync(context);
        }
        return result;
    }

    /// <summary>The page the action's view draws.</summary>
    private static async Task<string> render(ILifetimeScope scope, string action, string pageId, Func<FormsController, Task<ActionResult>> call)
    {
        Assert.IsType<ViewResult>(await run(scope, action, pageId, call));
        var body = (MemoryStream)scope.Resolve<IHttpContextAccessor>().HttpContext!.Response.Body;
        return WebUtility.HtmlDecode(System.Text.Encoding.UTF8.GetString(body.ToArray()));
    }

    /// <summary>The page's HTML form as a browser posts it: its action, its inputs with the values typed into the named
    /// ones, and the pressed button's name and value.</summary>
    private static (string Action, IFormCollection Form) filled(string html, string button, params (string Name, string Value)[] typed)
    {
        var form = Regex.Match(html, "<form method=\"post\" action=\"([^\"]*)\"[^>]*>(.*?)</form>", RegexOptions.Singleline);
        Assert.True(form.Success, "The page draws no HTML form");
        var values = Regex.Matches(form.Groups[2].Value, "<input type=\"(?:text|hidden)\"[^>]* name=\"([^\"]+)\"(?: value=\"([^\"]*)\")?")
            .ToDictionary(m => m.Groups[1].Value, m => new StringValues(m.Groups[2].Value));
        foreach (var (name, value) in typed)
        {
            Assert.True(values.ContainsKey(name), $"The form has no input {name}");
            values[name] = value;
        }
        var pressed = Regex.Match(form.Groups[2].Value, $"<button type=\"submit\" name=\"([^\"]+)\" value=\"{button}\"");
        Assert.True(pressed.Success, $"The form has no {button} button");
        values[pressed.Groups[1].Value] = button;
        return (form.Groups[1].Value, new FormCollection(values));
    }
}
