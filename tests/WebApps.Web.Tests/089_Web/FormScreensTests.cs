using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text.RegularExpressions;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Routing.Template;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.App.Forms.API.Models.Templates;
using PriraTor.WebApps.App.Forms.API.Requests.Templates;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Forms.Forms;
using PriraTor.WebApps.License.Filters;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Web.Tests;

/// <summary>
/// The forms app's screens (089's views, written for the build) as MVC runs FormsController's actions for their routes behind
/// the DFA licence: a form listed, drawn, filled in its HTML form and submitted to the Submitted page, and its review approving
/// it; a form saved to the Saved page whose link opens it again; and a page's share links, with a template and the save
/// message reached through one.
/// </summary>
[Collection("Web app")]
public class FormScreensTests(WebApp app)
{
    [Fact]
    public async Task A_form_listed_drawn_with_its_two_fields_and_posted_back_is_stored_and_its_review_posts_to_approve_it()
    {
        var pageId = created("screens-leave", review: true);
        await using var scope = signedIn();
        Assert.Contains($"<a href=\"/app/forms/page/{pageId}\">{pageId}</a>", await page(scope, "/app/forms/list"));

        var html = await page(scope, $"/app/forms/page/{pageId}");
        Assert.Contains("<label for=\"leaveType\">Type of leave</label>", html);
        Assert.Contains("<label for=\"days\">Days away</label>", html);
        var (action, form) = filled(html, "submit", ("leaveType", "Annual leave"), ("days", "3"));
        Assert.Equal($"/app/forms/forms/{pageId}/submit", action);

        var submitted = await redirected(scope, action, form);
        Assert.StartsWith($"/app/forms/forms/{pageId}/submitted?", submitted);
        Assert.Contains("Your form was submitted.", await page(scope, submitted));
        var formId = await stored(scope, submitted, pageId, "Annual leave", "3");

        // The review's form posts to the Approve route, which approves the form.
        (action, form) = filled(await page(scope, $"/app/forms/forms/{formId}/review"), "approve");
        Assert.Equal($"/app/forms/forms/{formId}/approve", action);
        await redirected(scope, action, form);
        await WebApp.Until(async () => (await scope.Resolve<FormsReadContext>().Forms.AsNoTracking().SingleAsync(f => f.Id == formId)).Status == FormStatusEnum.Approved,
            "The reviewed form was never approved");
    }

    [Fact]
    public async Task A_form_posted_with_a_drop_down_lookup_s_value_and_two_check_box_lookup_values_stores_the_one_value_and_both_values()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/administration/apps/forms/page", new
            {
                id = "screens-lookups", name = "Lookups", fields = new object[]
                {
                    new { type = "custom", id = "leaveType", name = "Type of leave", display = "text" }, new { type = "numeric", id = "days", name = "Days away" },
                    new { type = "lookup", id = "customer", name = "Customer", display = "dropdown" }, new { type = "lookup", id = "extras", name = "Extras", display = "check" }
                }
            })).StatusCode);
        await using var scope = signedIn();

        // The lookups are drawn as <lookup-field> components, whose inputs the browser posts under the fields' names.
        var (action, form) = filled(await page(scope, "/app/forms/page/screens-lookups"), "submit", ("leaveType", "Annual leave"), ("days", "3"));
        var posted = new FormCollection(new(form.ToDictionary(f => f.Key, f => f.Value)) { ["customer"] = "B2", ["extras"] = new(["Bag", "Card"]) });
        var formId = await stored(scope, await redirected(scope, action, posted), "screens-lookups", "Annual leave", "3");
        var metadata = (await scope.Resolve<IFormStorageRepository>().GetForm(formId, "screens-lookups", CancellationToken.None)).Metadata;
        Assert.Equal("B2", ((SingleMetadataItem)metadata["customer"]).Value);
        Assert.Equal(["Bag", "Card"], ((CollectionMetadataItem)metadata["extras"]).Select(v => ((SingleMetadataItem)v).Value));
    }

    [Fact]
    public async Task The_forms_index_asked_for_a_page_redirects_to_its_form_and_an_external_api_field_posted_as_plain_text_is_stored_as_that_text()
    {
        using (var admin = RunUsers.AdminScope(app))
            admin.Resolve<IPageService>().CreatePage(new DFAPage
            {
                Id = "screens-abn", Name = "screens-abn", Enabled = true,
                Fields = [new CustomField { FieldName = "leaveType", DisplayName = "Type of leave" }, new NumericField { FieldName = "days", DisplayName = "Days away", FieldType = FieldTypes.Numeric },
                    new ExternalApiField { FieldName = "abn", DisplayName = "Business", FieldType = FieldTypes.ExternalApi }]
            });
        await using var scope = signedIn();
        Assert.Equal("/app/forms/page/screens-abn", (await send(scope, HttpMethods.Get, "/app/forms?pageId=screens-abn")).Headers.Location.ToString());

        var (action, form) = filled(await page(scope, "/app/forms/page/screens-abn"), "submit", ("leaveType", "Annual leave"), ("days", "3"));
        var posted = new FormCollection(new(form.ToDictionary(f => f.Key, f => f.Value)) { ["abn"] = "Acme" });
        var formId = await stored(scope, await redirected(scope, action, posted), "screens-abn", "Annual leave", "3");
        Assert.Equal("Acme", ((SingleMetadataItem)(await scope.Resolve<IFormStorageRepository>().GetForm(formId, "screens-abn", CancellationToken.None)).Metadata["abn"]).Value);
    }

    [Fact]
    public void A_form_s_date_defaults_keep_to_the_week_and_month_they_name_and_its_drop_down_with_an_empty_option_list_offers_its_values()
    {
        static DateField date(string name, string day, string change, int offset) => new()
        {
            FieldName = name, DisplayName = name, FieldType = FieldTypes.Date, DefaultType = DateFieldDefaultTypeModel.SpecifyDate, DefaultValue = day,
            DateDefaultModifications = [new() { DefaultType = change, DefaultOffset = offset }]
        };
        // The field models the form's screen is drawn from, as the forms handlers map its fields (7 January 2024 is a Sunday).
        var fields = JArray.FromObject(app.Host.Services.GetRequiredService<ILifetimeScope>().Resolve<PriraTor.WebApps.Web.Helpers.Fields.IMetadataToFieldMapper>().Translate(
        [
            date("weekStart", "07/01/2024", "weekStart", 0), date("weekEnd", "07/01/2024", "weekEnd", 0), date("monthEnd", "30/04/2023", "monthEnd", 1),
            new CustomField { FieldName = "size", DisplayName = "Size", FieldType = FieldTypes.DropDown, FieldValue = "S;M;L", SelectionValues = [] }
        ]).Select(f => f.Vue));
        Assert.Equal(["01/01/2024", "07/01/2024", "31/05/2023"], fields.Take(3).Select(f => (string?)f["defaultValue"]));
        Assert.Equal(["S", "M", "L"], fields[3]["selectionValues"]!.Select(v => (string?)v["Name"]));
    }

    [Fact]
    public async Task A_saved_form_shows_the_saved_page_whose_link_opens_it_again()
    {
        var pageId = created("screens-saved", saving: true);
        await using var scope = signedIn();

        var (action, form) = filled(await page(scope, $"/app/forms/page/{pageId}"), "save", ("leaveType", "Parental leave"), ("days", "10"));
        var saved = await page(scope, await redirected(scope, action, form));
        Assert.Contains("Your form was saved.", saved);
        var link = new Uri(new Uri("http://127.0.0.1"), Regex.Match(saved, "<a class=\"saved-link\" href=\"([^\"]+)\"").Groups[1].Value);
        Assert.Equal($"/app/forms/page/{pageId}", link.AbsolutePath);

        Assert.Contains("name=\"leaveType\" value=\"Parental leave\"", await page(scope, link.PathAndQuery));
    }

    [Fact]
    public async Task A_share_links_alias_opens_its_form_at_the_page_and_the_public_address_and_a_disabled_link_draws_SharedLinkDisabled()
    {
        var link = new SharingLink { Alias = "screens-public-link", Public = true };
        var disabled = new SharingLink { Alias = "screens-disabled-link", Public = true, Enabled = false };
        var pageId = created("screens-public", links: [link, disabled]);
        await using var scope = signedIn(anonymous: true);

        var (action, form) = filled(await page(scope, $"/app/forms/page/{link.Alias}"), "submit", ("leaveType", "Study leave"), ("days", "2"));
        Assert.Equal($"/app/forms/forms/{link.Id}/submit", action);
        await stored(scope, await redirected(scope, action, form), pageId, "Study leave", "2");

        (action, form) = filled(await page(scope, $"/app/forms/publicForm/{link.Alias}"), "submit", ("leaveType", "Unpaid leave"), ("days", "1"));
        Assert.Equal($"/app/forms/publicForm/{link.Id}/submit", action);
        var submitted = await redirected(scope, action, form);
        Assert.StartsWith($"/app/forms/forms/{link.Id}/submitted?", submitted);
        Assert.Contains("Your form was submitted.", await page(scope, submitted));

        Assert.Contains("This form link is disabled.", await page(scope, $"/app/forms/page/{disabled.Alias}"));
    }

    [Fact]
    public async Task A_template_opened_by_a_share_links_alias_draws_its_values_and_the_save_message_asked_for_by_the_alias_is_the_pages_own()
    {
        var link = new SharingLink { Alias = "screens-template-link", Public = true };
        var pageId = created("screens-template", saving: true, links: [link]);
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync($"/api/administration/apps/forms/page/{pageId}/messages/save", "Keep {{ saveToken }}")).StatusCode);
        await using var scope = signedIn();

        // A template made as the templates API makes it, its values typed into its editing form and saved.
        var templateId = Guid.NewGuid();
        await scope.Resolve<MediatR.IMediator>().Send(new CreateUpdateTemplateRequest(pageId, new FormTemplateModel { Id = templateId, Name = "Usual leave" }));
        var (action, form) = filled(await page(scope, $"/app/forms/page/{pageId}?editing={templateId}"), "save", ("leaveType", "Long service leave"), ("days", "20"));
        await redirected(scope, action, form);
        Assert.Contains("name=\"leaveType\" value=\"Long service leave\"", await page(scope, $"/app/forms/page/{link.Alias}?templateId={templateId}"));

        // A form saved through the link: its save message asked for by the link's alias.
        (action, form) = filled(await page(scope, $"/app/forms/page/{link.Alias}"), "save", ("leaveType", "Annual leave"), ("days", "3"));
        var saved = await redirected(scope, action, form);
        var token = QueryHelpers.ParseQuery(new Uri(new Uri("http://127.0.0.1"), Regex.Match(await page(scope, saved), "<a class=\"saved-link\" href=\"([^\"]+)\"").Groups[1].Value).Query)["savedToken"].ToString();
        var savedId = QueryHelpers.ParseQuery(new Uri(new Uri("http://127.0.0.1"), saved).Query)["savedId"];
        var message = JObject.Parse(await page(scope, $"/api/page/{link.Alias}/messages/save?token={Uri.EscapeDataString(token)}&savedId={savedId}"));
        Assert.Equal($"Keep {token}", (string?)message["content"]);
    }

    [Fact]
    public async Task A_submitted_forms_PDF_is_downloaded_by_a_user_of_its_page_and_through_its_public_link_but_not_by_a_visitor_who_may_not_view_it()
    {
        // A page that asks for sign-in and lists one reader (so a visitor may not view it), with a PDF of the form.
        var link = new SharingLink { Alias = "screens-download-link", Public = true };
        var pageId = created("screens-download", links: [link]);
        await using (var scope = RunUsers.AdminScope(app))
        {
            var settings = scope.Resolve<SettingsManager>();
            var restricted = settings.Cached.AppPages.OfType<DFAPage>().Single(p => p.Id == pageId);
            restricted.RequiresAuthentication = true;
            restricted.Permissions.AllowedUsers.Add(new AllowedUsers { UserName = "screens-reader", Permission = PermissionLevel.ReadOnly });
            restricted.OutputSettings.Artefacts.Add(new PdfArtefactConfiguration());
            await settings.Save();
        }
        static string download(string submitted) => submitted.Replace("/submitted?", "/submitted/download?");
        string submitted;
        await using (var scope = signedIn())
        {
            var (action, form) = filled(await page(scope, $"/app/forms/page/{pageId}"), "submit", ("leaveType", "Annual leave"), ("days", "3"));
            submitted = await redirected(scope, action, form);
            Assert.Equal(StatusCodes.Status200OK, (await send(scope, HttpMethods.Get, download(submitted))).StatusCode);
        }

        await using (var scope = signedIn(anonymous: true))
        {
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => send(scope, HttpMethods.Get, download(submitted)));
            var (action, form) = filled(await page(scope, $"/app/forms/publicForm/{link.Alias}"), "submit", ("leaveType", "Study leave"), ("days", "2"));
            Assert.Equal(StatusCodes.Status200OK, (await send(scope, HttpMethods.Get, download(await redirected(scope, action, form)))).StatusCode);
        }
    }

    [Fact]
    public async Task A_file_uploaded_into_a_session_that_is_gone_is_not_answered_as_stored()
    {
        var pageId = created("screens-upload");
        await using var scope = signedIn();
        var files = new FormFileCollection { new FormFile(new MemoryStream([1, 2, 3]), 0, 3, "file", "scan.pdf") };

        var failed = await Record.ExceptionAsync(() => send(scope, HttpMethods.Post, $"/app/forms/session/{Guid.NewGuid()}/{pageId}/attachments", new FormCollection(new(), files)));
        Assert.NotNull(failed);
    }

    /// <summary>A forms page with a text and a numeric field, made through the app's page service.</summary>
    private string created(string pageId, bool saving = false, bool review = false, params SharingLink[] links)
    {
        using var scope = RunUsers.AdminScope(app);
        scope.Resolve<IPageService>().CreatePage(new DFAPage
        {
            Id = pageId, Name = pageId, Enabled = true, EnableSaving = saving, ReviewEnabled = review, Links = [..links],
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

    /// <summary>The request as MVC runs it for the action whose attribute route answers the method and address (the route's
    /// values, the query, the posted form) with the action's filters but the licence filter (the tests begin behind it).</summary>
    internal static async Task<HttpResponse> send(ILifetimeScope scope, string method, string url, IFormCollection? form = null)
    {
        var http = scope.Resolve<IHttpContextAccessor>().HttpContext!;
        var uri = new Uri(new Uri("http://127.0.0.1"), url);
        http.Features.Set<IHttpRequestFeature>(new HttpRequestFeature { Method = method, Path = uri.AbsolutePath, QueryString = uri.Query });
        http.Features.Set<IFormFeature>(new FormFeature(form ?? FormCollection.Empty));
        http.Features.Set<IHttpResponseFeature>(new HttpResponseFeature());
        http.Features.Set<IHttpResponseBodyFeature>(new StreamResponseBodyFeature(new MemoryStream()));
        var (action, values) = scope.Resolve<IActionDescriptorCollectionProvider>().ActionDescriptors.Items.OfType<ControllerActionDescriptor>()
            .Where(a => a.AttributeRouteInfo != null && a.ActionConstraints?.OfType<HttpMethodActionConstraint>().All(c => c.HttpMethods.Contains(method)) != false)
            .Select(a => (a, values: new RouteValueDictionary(a.RouteValues)))
            .Single(m => new TemplateMatcher(TemplateParser.Parse(m.a.AttributeRouteInfo!.Template!), new()).TryMatch(uri.AbsolutePath, m.values));
        var descriptor = new ControllerActionDescriptor
        {
            ControllerName = action.ControllerName, ActionName = action.ActionName, ControllerTypeInfo = action.ControllerTypeInfo, MethodInfo = action.MethodInfo,
            Parameters = action.Parameters, BoundProperties = action.BoundProperties, RouteValues = action.RouteValues, AttributeRouteInfo = action.AttributeRouteInfo,
            FilterDescriptors = action.FilterDescriptors.Where(f => f.Filter is not (LicensedAttribute or LicensedApi)).ToList()
        };
        await scope.Resolve<IActionInvokerFactory>().CreateInvoker(new ActionContext(http, new RouteData(values), descriptor))!.InvokeAsync();
        return http.Response;
    }

    /// <summary>The page drawn for the address.</summary>
    internal static async Task<string> page(ILifetimeScope scope, string url)
    {
        var response = await send(scope, HttpMethods.Get, url);
        Assert.Equal(StatusCodes.Status200OK, response.StatusCode);
        return WebUtility.HtmlDecode(System.Text.Encoding.UTF8.GetString(((MemoryStream)response.Body).ToArray()));
    }

    /// <summary>Where the form posted to the address redirects.</summary>
    internal static async Task<string> redirected(ILifetimeScope scope, string url, IFormCollection form)
    {
        var response = await send(scope, HttpMethods.Post, url, form);
        Assert.Equal(StatusCodes.Status302Found, response.StatusCode);
        return response.Headers.Location.ToString();
    }

    /// <summary>The form of the submission whose Submitted page the address is, stored on the page with the two values.</summary>
    private static async Task<Guid> stored(ILifetimeScope scope, string submitted, string pageId, string leaveType, string days)
    {
        var submissionId = Guid.Parse(QueryHelpers.ParseQuery(new Uri(new Uri("http://127.0.0.1"), submitted).Query)["submissionId"]!);
        var submission = (await scope.Resolve<MediatR.IMediator>().Send(new PriraTor.WebApps.Forms.Submissions.Queries.SubmissionQuery(submissionId)))!;
        var form = await scope.Resolve<IFormStorageRepository>().GetForm(submission.Form.Id, pageId, CancellationToken.None);
        Assert.Equal(leaveType, ((SingleMetadataItem)form.Metadata["leaveType"]).Value);
        Assert.Equal(days, ((SingleMetadataItem)form.Metadata["days"]).Value);
        return submission.Form.Id;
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
