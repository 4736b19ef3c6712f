/*
 * Drives the forms feature of the started web app in two ways. Over HTTP, as the run's
 * administrator, pages are set up through the administration endpoints, and a page's campaign
 * endpoint is checked for its not-found and licence answers. In process, through an administrator
 * lifetime scope, mediator requests create campaigns, forms and sessions. The read model is filled
 * from events handed on by a bus, so listing checks poll for about ten seconds before failing. The
 * routed and follow helpers resolve a share or continue link against the app's own route table and
 * invoke it on a FormsController built from the scope, so each URL is checked the way MVC would
 * bind it.
 */
using System.ComponentModel;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Text.RegularExpressions;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.Routing.Template;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.App.Forms.API.Management.Models;
using PriraTor.WebApps.App.Forms.API.Management.Requests;
using PriraTor.WebApps.App.Forms.API.CustomFormMessages.Models;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Web.Controllers.Apps;
using PriraTor.WebApps.Web.Models.Apps.Forms;

namespace WebApps.Web.Tests;

/// <summary>
/// The forms API (021) on the started app: over HTTP an unknown page gets its not-found answer and a known one the
/// unlicensed app's licence refusal; behind that check, a campaign is created through the mediator (051's command over
/// the forms store) and listed from the forms read model.
/// </summary>
[Collection("Web app")]
public class FormsApiTests(WebApp app)
{
    [Fact]
    public async Task A_campaign_created_on_a_forms_page_is_listed_and_over_HTTP_the_unlicensed_app_refuses()
    {
        // RunUsers.Admin gives an HTTP client for the administrator and a second value that is
        // ignored here; the client is disposed once the HTTP checks are done.
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The page is created first, so the refusal below comes from the licence check and not
            // from the 404 that an unknown page gets.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page",
                new StringContent("""{"id":"forms-api-leave","name":"Leave","fields":[]}""", Encoding.UTF8, "application/json"))).StatusCode);
            var refused = await admin.GetAsync("/api/page/forms/forms-api-leave/management/campaigns");
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
            // The body is a JSON string, so its surrounding quotes are trimmed before the message
            // is compared.
            Assert.Equal("Module DFA unlicensed", (await refused.Content.ReadAsStringAsync()).Trim('"'));
        }

        // The mediator runs the handlers behind the licence check, so the campaign can be created
        // although the endpoint refused to list campaigns.
        await using var scope = RunUsers.AdminScope(app);
        var mediator = scope.Resolve<IMediator>();
        var campaignId = await mediator.Send(new CreateCampaignRequest("forms-api-leave", new CreateCampaignRequestPayload { Name = "Spring" }));
        // A non-empty id shows that the command stored the campaign; the read model may still lag
        // behind it.
        Assert.NotEqual(Guid.Empty, campaignId);

        // The forms read model projects the stored events when the bus hands them on.
        for (var waited = 0; waited < 100; waited++)
        {
            // A new scope is opened each round, so every query goes through newly resolved
            // services; 100 rounds of 100 ms give the projection about ten seconds.
            await using var read = RunUsers.AdminScope(app);
            var campaigns = await read.Resolve<IMediator>().Send(new GetCampaignsRequest("forms-api-leave"));
            // Seeing the campaign once ends the check as passed; only running out of rounds
            // reaches the failure below.
            if (campaigns.Campaigns.Any(c => c.Id == campaignId))
                return;
            await Task.Delay(100);
        }
        Assert.Fail("The campaign never reached the forms read model");
    }

    [Fact]
    public async Task A_closed_campaign_is_still_listed_and_a_name_narrows_the_list()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page",
                new StringContent("""{"id":"forms-api-seasons","name":"Seasons","fields":[]}""", Encoding.UTF8, "application/json"))).StatusCode);

        // Both campaigns are created before either is closed.
        await using var scope = RunUsers.AdminScope(app);
        var mediator = scope.Resolve<IMediator>();
        await mediator.Send(new CreateCampaignRequest("forms-api-seasons", new CreateCampaignRequestPayload { Name = "Spring" }));
        var autumn = await mediator.Send(new CreateCampaignRequest("forms-api-seasons", new CreateCampaignRequestPayload { Name = "Autumn" }));
        // This wait reuses one scope's mediator until both campaigns are listed, so the close acts
        // on a campaign the read model already has; after about ten seconds it goes on anyway, and
        // the final check then fails.
        for (var waited = 0; waited < 100 && (await mediator.Send(new GetCampaignsRequest("forms-api-seasons"))).Campaigns.Length < 2; waited++)
            await Task.Delay(100);

        // Only Autumn is closed, so Spring stays open; a filter that ignored the name would return
        // two campaigns and the check below would keep failing.
        await mediator.Send(new CloseCampaignRequest(autumn));

        for (var waited = 0; waited < 100; waited++)
        {
            await using var read = RunUsers.AdminScope(app);
            // The Name filter must narrow the list to Autumn alone; the match needs exactly one
            // entry with Autumn's id and Closed status, which shows that closed campaigns are
            // still listed.
            var campaigns = (await read.Resolve<IMediator>().Send(new GetCampaignsRequest("forms-api-seasons") { Name = "Autumn" })).Campaigns;
            if (campaigns.Length == 1 && campaigns[0].Id == autumn && campaigns[0].Status == CampaignStatus.Closed)
                return;
            await Task.Delay(100);
        }
        Assert.Fail("The closed campaign was not listed alone by its name");
    }

    [Fact]
    public async Task A_share_links_url_from_the_admin_API_and_from_the_forms_API_opens_its_form()
    {
        // The link id is chosen here, so both URLs can be checked to lead back to this exact share
        // link.
        var linkId = Guid.NewGuid();
        var (admin, _) = await RunUsers.Admin(app);
        string adminUrl;
        using (admin)
        {
            // With $$$, only triple braces are interpolation holes, so the JSON's runs of one or
            // two braces stay literal and only the link id is inserted.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", new StringContent(
                $$$"""{"id":"link-leave","name":"Linked leave","fields":[],"sharing":{"links":[{"id":"{{{linkId}}}","name":"Share","alias":"spring-leave","public":true}]}}""",
                Encoding.UTF8, "application/json"))).StatusCode);
            // The administration API reports a url for each of the page's links; Assert.Single
            // requires exactly the one link posted above.
            adminUrl = (string)Assert.Single(JObject.Parse(await admin.GetStringAsync("/api/administration/apps/forms/page/link-leave"))["sharing"]!["links"]!)["url"]!;
        }

        // Behind the licence, in a context whose URLs come from the app's routes; each link bound to FormsController.Generate
        // as MVC binds it (its path by the action's route, its query by the names the action declares).
        await using var scope = RunUsers.AdminScope(app);
        var http = routed(scope);
        // GetPageLinks gets the prepared context's user and must return exactly one link; its
        // LinkUrl is the forms API's address for the same link.
        var link = Assert.Single(await scope.Resolve<IMediator>().Send(new GetPageLinks("link-leave", http.User)));
        // Both addresses must bind to Generate and yield the Generate view for the same share link
        // id.
        foreach (var url in new[] { adminUrl, link.LinkUrl })
        {
            var view = Assert.IsType<ViewResult>(await follow(scope, http, url, nameof(FormsController.Generate)));
            Assert.Equal(("Generate", linkId), (view.ViewName, ((GenerateModel)view.Model!).ShareLinkId));
        }
    }

    [Fact]
    public async Task A_form_made_through_the_management_API_answers_its_token_its_status_by_a_share_links_alias_and_its_save_messages_continue_link()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", new StringContent(
                """{"id":"made-leave","name":"Made leave","fields":[],"sharing":{"links":[{"id":"2f4c1c3e-0d6b-4c55-9a43-5b1e0f3a7d21","name":"Share","alias":"made-link","public":true}]}}""",
                Encoding.UTF8, "application/json"))).StatusCode);
            // The save message template is posted as a JSON string; its continueUrl placeholder
            // becomes a real address in the rendered message, and that address is followed below.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsJsonAsync("/api/administration/apps/forms/page/made-leave/messages/save", "<a href=\"{{ continueUrl }}\">Continue</a>")).StatusCode);
        }

        await using var scope = RunUsers.AdminScope(app);
        var http = routed(scope);
        var mediator = scope.Resolve<IMediator>();
        // CreateFormRequest returns a token and the saved form's id; the token is needed to ask
        // for the save message.
        var made = await mediator.Send(new CreateFormRequest("made-leave", new CreateSessionPayload()));
        Assert.NotNull(made.Token);
        // The status is asked for by the share link's alias rather than the page id, with an empty
        // session id and the saved id, and its FormId must be the saved form.
        Assert.Equal(made.SavedId, (await mediator.Send(new GetFormStatusRequest("made-link", Guid.Empty, made.SavedId))).FormId);

        // The continue link opens the saved form (a session recovered from it).
        var message = await mediator.Send(new GetSaveMessageRequest("made-leave", made.Token, made.SavedId));
        // The first href in the rendered message is the continue link, and it is bound to Generate
        // the same way as a share link.
        var view = Assert.IsType<ViewResult>(await follow(scope, http, Regex.Match(message.Content, "href=\"([^\"]+)\"").Groups[1].Value, nameof(FormsController.Generate)));
        // The session opened by following the link is looked up by its id on the page, and it must
        // point at the saved form.
        var session = await scope.Resolve<PriraTor.WebApps.Forms.Sessions.ISessionService>().GetSession(((GenerateModel)view.Model!).Session.SessionId, "made-leave");
        Assert.Equal(made.SavedId, session!.FormId);
    }

    [Fact]
    public async Task An_attachment_removed_from_a_reopened_saved_form_is_gone_from_the_form_once_it_is_saved_again()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page",
                new StringContent("""{"id":"detach-leave","name":"Detach leave","fields":[]}""", Encoding.UTF8, "application/json"))).StatusCode);

        Guid formId, attachmentId;
        // All writes happen in one scope that is disposed before the check, and the form is read
        // from a new scope, so the assertion sees what was persisted.
        await using (var scope = RunUsers.AdminScope(app))
        {
            var sessions = scope.Resolve<PriraTor.WebApps.Forms.Sessions.ISessionService>();
            formId = (await scope.Resolve<IMediator>().Send(new CreateFormRequest("detach-leave", new CreateSessionPayload()))).SavedId;
            // The first session is opened from the saved form, given an attachment and persisted
            // back into that form.
            var first = await sessions.CreateFromForm(formId, "detach-leave", CancellationToken.None);
            attachmentId = await sessions.AddAttachment(first, "note.txt", new MemoryStream("note"u8.ToArray()), "detach-leave");
            await sessions.Persist(first, formId, "detach-leave", CancellationToken.None);

            // Reopening from the same form has to carry the attachment, because RemoveAttachment
            // must report true for it.
            var reopened = await sessions.CreateFromForm(formId, "detach-leave", CancellationToken.None);
            Assert.True(await sessions.RemoveAttachment(reopened, attachmentId, "detach-leave"));
            await sessions.Persist(reopened, formId, "detach-leave", CancellationToken.None);
        }

        await using var read = RunUsers.AdminScope(app);
        // The form is read straight from the storage repository, not from a read model, so no
        // polling is needed.
        var form = await read.Resolve<PriraTor.WebApps.Forms.Forms.IFormStorageRepository>().GetForm(formId, "detach-leave");
        Assert.DoesNotContain(form.Attachments, a => a.Id == attachmentId);
    }

    [Fact]
    public async Task The_status_asked_for_by_an_unknown_session_is_none_and_the_pages_sessions_are_still_cleaned()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page",
                new StringContent("""{"id":"status-leave","name":"Status leave","fields":[]}""", Encoding.UTF8, "application/json"))).StatusCode);

        await using var scope = RunUsers.AdminScope(app);
        // A random session id with no saved id names no session, so the status comes back null.
        Assert.Null(await scope.Resolve<IMediator>().Send(new GetFormStatusRequest("status-leave", Guid.NewGuid(), null)));
        // Truncate is asked for the page with an age of one day; a page created moments ago has no
        // sessions that old, so the returned set is empty.
        Assert.Empty(await scope.Resolve<PriraTor.WebApps.Forms.Sessions.ISessionService>().Truncate(TimeSpan.FromDays(1), "status-leave"));
    }

    /// <summary>The request of the scope's administrator on the app's address, in a context whose URLs come from the app's routes.</summary>
    private HttpContext routed(ILifetimeScope scope)
    {
        // The scope's current HttpContext is pointed at the started app: its services become the
        // host's root services, and its scheme and host become the app's address, so generated
        // URLs are addresses the app answers.
        var http = scope.Resolve<IHttpContextAccessor>().HttpContext!;
        (http.RequestServices, http.Request.Scheme, http.Request.Host) = (app.Host.Services, app.Address.Scheme, new HostString(app.Address.Authority));
        // The context is given an endpoint with no delegate, metadata or name.
        http.SetEndpoint(new Endpoint(null, null, null));
        // Handlers that build URLs through IActionContextAccessor get an action context over this
        // HttpContext with empty route data.
        scope.Resolve<IActionContextAccessor>().ActionContext = new ActionContext(http, new RouteData(), new ActionDescriptor());
        return http;
    }

    /// <summary>
    /// Resolves url to the named FormsController action and invokes it: the action's route template
    /// is found by its MethodInfo, the URL's path must match that template, and the route and query
    /// values are fed to the action's parameters by name.
    /// </summary>
    private Task<ActionResult> follow(ILifetimeScope scope, HttpContext http, string url, string action)
    {
        // Looking the action up by name alone needs a single method of that name.
        var method = typeof(FormsController).GetMethod(action)!;
        // Single fails unless exactly one route endpoint is bound to the action's method.
        var route = app.Host.Services.GetRequiredService<EndpointDataSource>().Endpoints.OfType<RouteEndpoint>()
            .Single(e => e.Metadata.GetMetadata<ControllerActionDescriptor>()?.MethodInfo == method).RoutePattern.RawText!;
        // A relative url is resolved against the app's address, while an absolute one keeps its
        // own; only its path and query are used.
        var (uri, values) = (new Uri(app.Address, url), new RouteValueDictionary());
        // TemplateMatcher fills values from the path's segments; a path that does not fit the
        // route fails with the url and the action named.
        Assert.True(new TemplateMatcher(TemplateParser.Parse(route), new()).TryMatch(uri.AbsolutePath, values), $"{url} is no address of {action}");
        // Query values are written after route values, so a query name equal to a route parameter
        // replaces it, and repeated names are joined by StringValues.ToString with commas.
        foreach (var (name, value) in QueryHelpers.ParseQuery(uri.Query))
            values[name] = value.ToString();
        // The controller is built from the scope's service provider, so it gets the administrator
        // scope's dependencies, and it is given the prepared HttpContext.
        var controller = ActivatorUtilities.CreateInstance<FormsController>(scope.Resolve<IServiceProvider>());
        controller.ControllerContext.HttpContext = http;
        // Each parameter gets CancellationToken.None, the matched text converted by its type's
        // TypeConverter in the invariant culture (a Guid parsed from its text, for example), or
        // null when neither route nor query supplies it; the result is cast to Task<ActionResult>.
        return (Task<ActionResult>)method.Invoke(controller, method.GetParameters().Select(p => p.ParameterType == typeof(CancellationToken) ? CancellationToken.None
            : values.TryGetValue(p.Name!, out var value) ? TypeDescriptor.GetConverter(p.ParameterType).ConvertFromInvariantString((string)value!) : null).ToArray())!;
    }

    /// <summary>
    /// A page id with no page behind it gets 404, which is what sets it apart from the licence
    /// refusal of a known page.
    /// </summary>
    [Fact]
    public async Task An_unknown_forms_page_gets_not_found()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
            Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync("/api/page/forms/no-such-page/management/campaigns")).StatusCode);
    }
}
