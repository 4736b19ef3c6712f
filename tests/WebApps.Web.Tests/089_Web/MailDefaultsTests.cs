/*
 * Exercises the app's mail paths end to end against a local SMTP capture, along with the
 * administrator endpoints that replace the logo and the mail templates. Each mail test calls
 * listen first, which starts a capture and points the cached notification settings at it. It then
 * builds its state (a page with a queued item through enqueued, or a saved form), triggers the
 * sending path and waits in received for the first captured message to the expected recipient. The
 * host, settings and stored customisation are shared through the collection fixture, so tests that
 * change the logo or templates restore the defaults in finally blocks. intraySummaryOfThisHour
 * makes the current hour eligible before firing the summary job by its key.
 */
using System.ComponentModel;
using System.Net;
using System.Net.Http.Json;
using System.Security.Claims;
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
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using MimeKit;
using NodaTime;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Forms.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Forms.EF;
using PriraTor.WebApps.Forms.EF.Model;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Web.Controllers.Apps;
using PriraTor.WebApps.Web.Requests.Apps.Forms;
using Quartz;
using WebApps.Admin.Tests.Shared;

namespace WebApps.Web.Tests;

/// <summary>
/// Mail on the app's fresh working folder, from the default templates and logo the host lays out at its start: an
/// action's SMTP stage and the in-tray summary reach an SMTP listener on 127.0.0.1 with the page's and queue's names
/// filled in, and a saved form's access-URL and verification mails with the page's name and the form's URL (the
/// verification link, bound to its action, approves the form; with another token it is refused); an administrator's logo
/// upload is stored and served, and its digest and in-tray templates are stored (the in-tray summary mails its own).
/// </summary>
[Collection("Web app")]
public class MailDefaultsTests(WebApp app)
{
    [Fact]
    public async Task An_actions_smtp_stage_mails_the_listener_with_the_pages_and_queues_names_and_the_logo()
    {
        // The capture must be listening, and the settings pointed at it, before the action runs,
        // or the stage's mail would go elsewhere; await using stops it when the test ends.
        await using var listener = await listen();
        // The subject is a template over the page and queue names, and enqueued names the page by
        // its id, so it renders as "stage-invoices - Stage inbox". The body holds only the logo
        // placeholder, so the logo part is the one thing to look for.
        var action = new CustomAction { Id = Guid.NewGuid(), Name = "Mail", Stages = new CustomActionStage[]
        {
            new SmtpActionStage { Name = "Mail", Alias = "mail", To = "stage@example.com", From = "indexing@example.com", Subject = "{{ page.name }} - {{ item.queueTypeName }}",
                Body = "{{ siteLogo }}", Selection = new OutputSelection(), Naming = new UploadNamingSettings() }
        } };
        // The action is put on the page so that BulkProcessItems can find it by its id.
        var (queueId, itemId) = await enqueued("stage-invoices", "Stage inbox", action);
        // The request goes straight to the mediator in an administrator's scope, not over HTTP;
        // the stage itself runs later, which is why the mail is awaited by polling.
        await using (var scope = RunUsers.AdminScope(app))
            await scope.Resolve<IMediator>().Send(new BulkProcessItems(queueId,
                new BulkProcessItemsRequest { Items = new[] { itemId }, Action = new ActionPayload { Id = action.Id, Frontend = Array.Empty<FrontendResult>() } }));

        var mail = await received(listener, "stage@example.com");
        Assert.Equal("stage-invoices - Stage inbox", mail.Subject);
        // The siteLogo placeholder yields an inline body part; it is found by its content id, not
        // by its bytes.
        Assert.Contains(mail.BodyParts, p => p.ContentId == "LogoImage");
    }

    [Fact]
    public async Task The_in_tray_summary_mails_the_listener_with_the_pages_and_queues_names()
    {
        await using var listener = await listen();
        // One queued item, so the summary has a page and a queue to list.
        await enqueued("summary-invoices", "Summary inbox");
        await intraySummaryOfThisHour();

        // The summary goes to the administrator account, which is the only recipient waited for.
        var mail = await received(listener, "admin@example.com");
        Assert.Equal("PriraTor WebApps Intray", mail.Subject);
        // The default template writes one heading per page with its item count and one table row
        // per queue; these fragments tie the test to that default markup.
        Assert.Contains("<h3>summary-invoices (1 item(s))</h3>", mail.HtmlBody);
        Assert.Contains(">Summary inbox</a></td><td>1 item(s)</td>", mail.HtmlBody);
    }

    [Fact]
    public async Task An_administrators_logo_upload_is_stored_and_served()
    {
        // The same nine bytes must come back both from disk and from the served endpoint.
        var logo = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 42 };
        var (client, _) = await RunUsers.Admin(app);
        using (client)
        {
            // The upload is named company.png, but the assertion below reads logo.png, so the
            // stored name does not follow the uploaded one.
            using var form = new MultipartFormDataContent { { new ByteArrayContent(logo), "file", "company.png" } };
            Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("/api/administration/general/logo", form)).StatusCode);
            // try/finally runs the delete even when an assertion fails.
            try
            {
                // The logo is kept under App_Data/Customisation in the app's working folder.
                Assert.Equal(logo, await File.ReadAllBytesAsync(Path.Combine(app.Folder, "App_Data", "Customisation", "logo.png")));
                Assert.Equal(logo, await client.GetByteArrayAsync("/Partial/GetLogo"));
            }
            finally
            {
                // The other tests' mails show the default logo.
                await client.DeleteAsync("/api/administration/general/logo");
            }
        }
    }

    [Fact]
    public async Task A_saved_forms_access_url_and_verification_mails_reach_the_listener_with_their_placeholders_filled_and_the_verification_link_approves_the_form()
    {
        await using var listener = await listen();
        // Saving and verification are both on, so a Save stores the form and a Submit first mails
        // a verification link; the one custom field gets a value in each submission.
        var page = new DFAPage { Id = "saved-leave", Name = "Saved leave", Enabled = true, EnableSaving = true, VerificationEnabled = true, Fields = [new CustomField { FieldName = "leaveType", DisplayName = "Type of leave" }] };
        await using var scope = RunUsers.AdminScope(app);
        scope.Resolve<IPageService>().CreatePage(page);
        // Each submission needs a form session; its id goes into the posted fields under
        // norvetra.sessionId.
        var session = await scope.Resolve<PriraTor.WebApps.Forms.Sessions.ISessionService>().CreateNew(page.Id, CancellationToken.None);
        // The Save action stores the form without submitting it; the user is the ambient request's
        // user of the admin scope.
        var saved = await scope.Resolve<IMediator>().Send(new SubmitFormRequest(new FormCollection(new Dictionary<string, StringValues>
            { [SubmitFormRequest.ActionKey] = SubmitFormRequest.Actions.Save, ["norvetra.sessionId"] = session.ToString(), ["leaveType"] = "Annual leave" }), page.Id, root.Resolve<IHttpContextAccessor>().HttpContext!.User));
        // SavedId comes back as a string and is parsed so the form can be looked up later.
        var formId = Guid.Parse(saved.SavedId);

        // As the forms API's EmailFormToken sends it.
        await scope.Resolve<IMediator>().Send(new SendTokenEmailRequest(formId, "http://127.0.0.1/app/forms/page/saved-leave?savedToken=t1", "saver@example.com"));
        // The access mail's subject and body come from the default template, with the page's name
        // and the recipient's address, and its link is the URL passed in, unchanged.
        var access = await received(listener, "saver@example.com");
        Assert.Equal("Saved leave: your saved form", access.Subject);
        Assert.Contains("saver@example.com, your form on Saved leave is saved.", access.HtmlBody);
        Assert.Contains("<a href=\"http://127.0.0.1/app/forms/page/saved-leave?savedToken=t1\">", access.HtmlBody);

        // As a submit on a page that verifies sends it, for a user who doesn't manage the page (outside an action: a context whose
        // URLs come from the app's routes).
        await RunUsers.Ensure(app, "alice", "Alice-Pass-1");
        // Validating the credentials yields the principal that is then cast to a ClaimsPrincipal
        // for the new request context.
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("alice", "Alice-Pass-1", out var alice));
        // RequestServices is the host's provider, so anything resolved from the request comes from
        // the app's container.
        var http = new DefaultHttpContext { User = (ClaimsPrincipal)alice, RequestServices = app.Host.Services };
        // The context gets an endpoint with no delegate, metadata or name.
        http.SetEndpoint(new Endpoint(null, null, null));
        // The root container's accessors are switched to Alice's context, so the handlers resolved
        // below see her as the current user.
        root.Resolve<IHttpContextAccessor>().HttpContext = http;
        // An action context with empty route data and descriptor, so any URL generated from it
        // comes from the app's routes alone.
        root.Resolve<IActionContextAccessor>().ActionContext = new ActionContext(http, new RouteData(), new ActionDescriptor());
        // A fresh session for the second form, which is submitted rather than saved.
        session = await scope.Resolve<PriraTor.WebApps.Forms.Sessions.ISessionService>().CreateNew(page.Id, CancellationToken.None);
        var submitted = await scope.Resolve<IMediator>().Send(new SubmitFormRequest(new FormCollection(new Dictionary<string, StringValues>
            { [SubmitFormRequest.ActionKey] = SubmitFormRequest.Actions.Submit, ["norvetra.sessionId"] = session.ToString(), ["leaveType"] = "Sick leave" }), page.Id, http.User));
        // The handler reports the address it mailed for verification, which is Alice's own.
        Assert.Equal("alice@example.com", submitted.VerificationEmailAddress);
        formId = Guid.Parse(submitted.SavedId);
        var verify = await received(listener, "alice@example.com");
        Assert.Equal("Saved leave: verify your address", verify.Subject);
        Assert.Contains("alice@example.com, verify your address to go on with your form on Saved leave.", verify.HtmlBody);

        // Its link, bound to FormsController.VerifyForm as MVC binds it (behind the licence, as the other tests run the app's
        // controllers): its path by the action's route, its query by the names the action declares. With another token it is
        // refused and the form stays saved; as mailed it shows the Submitted view and the form is approved (the page has no review).
        var link = WebUtility.HtmlDecode(Regex.Match(verify.HtmlBody, "<a href=\"([^\"]+)\">Verify</a>").Groups[1].Value);
        // The same MethodInfo is used both to find the action's route and to invoke it.
        var verifyForm = typeof(FormsController).GetMethod(nameof(FormsController.VerifyForm))!;
        // Picks the single route endpoint whose controller action is VerifyForm and takes its raw
        // template; Single throws if there is none or more than one.
        var route = app.Host.Services.GetRequiredService<EndpointDataSource>().Endpoints.OfType<RouteEndpoint>()
            .Single(e => e.Metadata.GetMetadata<ControllerActionDescriptor>()?.MethodInfo == verifyForm).RoutePattern.RawText!;
        // Binds a link's route values and query values to VerifyForm's parameters by name and
        // calls it on a new controller, as MVC would for that action.
        Task<ActionResult> follow(string url)
        {
            // A relative URL resolves against the app's address; an absolute one keeps its own,
            // since only its path and query are used.
            var (uri, values) = (new Uri(app.Address, url), new RouteValueDictionary());
            // The link's path must fit the action's route template, or the test fails here.
            Assert.True(new TemplateMatcher(TemplateParser.Parse(route), new()).TryMatch(uri.AbsolutePath, values));
            // Query values are written after the path values, so a query name that is also a route
            // value wins.
            foreach (var (name, value) in QueryHelpers.ParseQuery(uri.Query))
                values[name] = value.ToString();
            // The controller gets its dependencies from the test's scope.
            var controller = ActivatorUtilities.CreateInstance<FormsController>(scope.Resolve<IServiceProvider>());
            controller.ControllerContext.HttpContext = http;
            // A CancellationToken parameter gets None; any other parameter is converted from its
            // string with the invariant converter, so a Guid parameter receives the parsed token,
            // and a name found nowhere gets null. A refusal thrown inside the async action
            // surfaces when the returned task is awaited, which is how ThrowsAsync observes it.
            return (Task<ActionResult>)verifyForm.Invoke(controller, verifyForm.GetParameters().Select(p => p.ParameterType == typeof(CancellationToken) ? CancellationToken.None
                : values.TryGetValue(p.Name!, out var value) ? TypeDescriptor.GetConverter(p.ParameterType).ConvertFromInvariantString((string)value!) : null).ToArray())!;
        }
        // No tracking, so each later query reads the row as it is now rather than an entity cached
        // by an earlier read.
        var forms = scope.Resolve<FormsReadContext>().Forms.AsNoTracking();
        // The stored token is the one embedded in the link, so replacing it in the link gives a
        // link with an unknown token.
        var token = (await forms.SingleAsync(f => f.Id == formId)).VerificationToken!;
        // A link with an unknown token is refused with KeyNotFoundException.
        await Assert.ThrowsAsync<KeyNotFoundException>(() => follow(link.Replace(token, Guid.NewGuid().ToString())));
        // After the refusal the form is still only saved.
        Assert.Equal(FormStatusEnum.Saved, (await forms.SingleAsync(f => f.Id == formId)).Status);
        Assert.Equal("Submitted", Assert.IsType<ViewResult>(await follow(link)).ViewName);
        // Approval lands after the view is returned, so it is polled for.
        await WebApp.Until(async () => (await forms.SingleAsync(f => f.Id == formId)).Status == FormStatusEnum.Approved, "The verified form was never approved");
    }

    [Fact]
    public async Task An_administrators_digest_and_in_tray_templates_are_stored_and_the_in_tray_summary_mails_its_own()
    {
        var (client, _) = await RunUsers.Admin(app);
        using (client)
        {
            // The digest template goes through the permissions templates endpoint and is stored
            // under Templates/Digest/Custom.
            Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/api/administration/templates/permissions", new { name = "Digest-Template.html", content = "<p>Own digest</p>" })).StatusCode);
            // The in-tray template uses the user's display name and the table placeholder, so both
            // the custom text and the rendered queue table must appear.
            Assert.Equal(HttpStatusCode.OK, (await client.PostAsJsonAsync("/api/administration/templates/intray",
                new { name = "IntraySummary-Template.html", content = "<p>Own in-tray of {{ user.displayName }}</p>{{ riaIntrayTable }}" })).StatusCode);
            try
            {
                Assert.Equal("<p>Own digest</p>", await File.ReadAllTextAsync(Path.Combine(app.Folder, "App_Data", "Templates", "Digest", "Custom", "Digest-Template.html")));
                await using var listener = await listen();
                await enqueued("own-summary", "Own inbox");
                await intraySummaryOfThisHour();

                var mail = await received(listener, "admin@example.com");
                // The administrator's display name renders as admin, and StartsWith shows that the
                // custom template replaced the default from its first character.
                Assert.StartsWith("<p>Own in-tray of admin</p>", mail.HtmlBody);
                Assert.Contains(">Own inbox</a></td><td>1 item(s)</td>", mail.HtmlBody);
            }
            finally
            {
                // The other tests' mails come from the defaults.
                await client.DeleteAsync("/api/administration/templates/permissions?name=Digest-Template.html");
                // Templates are deleted by the name they were stored under.
                await client.DeleteAsync("/api/administration/templates/intray?name=IntraySummary-Template.html");
            }
        }
    }

    /// <summary>
    /// The host's root container; it is fetched again on every access.
    /// </summary>
    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();

    /// <summary>An SMTP listener on 127.0.0.1 that the app's notification settings send to.</summary>
    private async Task<SmtpCapture> listen()
    {
        // The capture picks its own port, which the settings are then given.
        var listener = await SmtpCapture.Start();
        // The cached settings object is changed in memory only, with no Save; the senders
        // exercised here pick up these values.
        var notifications = root.Resolve<SettingsManager>().Cached.NotificationSettings;
        (notifications.SmtpHostName, notifications.SmtpPort, notifications.SmtpFromAdddress) = ("127.0.0.1", listener.Port.ToString(), "webapps@example.com");
        return listener;
    }

    /// <summary>The system-wide in-tray summary of this hour, on every day: the administrator (no in-tray time of its own) is summarised.</summary>
    private async Task intraySummaryOfThisHour()
    {
        // Enables the summary on every day, by the names of IsoDayOfWeek, at the current hour on
        // the hour: at 14:37 the time becomes 14:00.
        var notifications = root.Resolve<SettingsManager>().Cached.NotificationSettings;
        (notifications.IntraySummaryEnabled, notifications.IntraySummaryDays, notifications.IntraySummaryTime) =
            (true, Enum.GetNames<IsoDayOfWeek>(), LocalTime.FromHoursSinceMidnight(DateTime.Now.Hour));
        // Fires the job now by its key instead of waiting for its schedule; the job's own checks
        // then find the current day and hour enabled.
        await app.Host.Services.GetRequiredService<IScheduler>().TriggerJob(new JobKey("indexingIntraySummary"));
    }

    private static async Task<MimeMessage> received(SmtpCapture listener, string to)
    {
        // Holds the match found by the poll below.
        MimeMessage? mail = null;
        // Takes a snapshot of the received mails on every pass, since the capture keeps adding to
        // them, and keeps the first mail with a To address exactly equal to the one asked for.
        await WebApp.Until(() => Task.FromResult((mail = listener.Received.ToArray().FirstOrDefault(m => m.To.Mailboxes.Any(a => a.Address == to))) != null),
            $"No mail to {to} reached the listener");
        return mail!;
    }

    /// <summary>A page with one shared queue and the given actions, and an item in the queue.</summary>
    private async Task<(Guid Queue, Guid Item)> enqueued(string pageId, string queueName, params CustomAction[] actions)
    {
        // A fresh type id tells this page's queue apart in the read model.
        var typeId = Guid.NewGuid();
        await using var scope = RunUsers.AdminScope(app);
        // The page is named by its id, which is why mails show the id where the page's name goes.
        // Each of the six action ids is a fresh Guid.
        scope.Resolve<IPageService>().CreatePage(new RIAPage
        {
            Id = pageId, Name = pageId, Enabled = true, Actions = actions,
            Queues = { new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Id = typeId, Name = queueName, Default = true } },
            DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
        });
        // The queues are created here but reach the read model later, hence the poll below.
        await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage(pageId);
        // Guid.Empty marks "not yet": FirstOrDefault returns it while no queue row exists.
        var queueId = Guid.Empty;
        await WebApp.Until(async () => (queueId = await scope.Resolve<IndexingReadContext>().Queues.Where(q => q.TypeId == typeId).Select(q => q.Id).FirstOrDefaultAsync()) != Guid.Empty,
            "The page's queue never reached the read model");
        // A new temporary folder on every call, so repeated calls never share a file.
        var path = Path.Combine(Directory.CreateTempSubdirectory("mail-").FullName, "invoice.pdf");
        await File.WriteAllBytesAsync(path, "%PDF-1.4 mailed"u8.ToArray());
        // The importer is built by its factory delegate; it stores the file and returns it with
        // the subject name and length the item is created with.
        var file = await scope.Resolve<DefaultFileImporter.Create>()(new DefaultFileImporterConfiguration())
            .Import(new[] { new System.IO.Abstractions.FileSystem().FileInfo.FromFileName(path) });
        var itemId = await scope.Resolve<IMediator>().Send(new CreateItemCommand(null, queueId, file.Id, file.Subject.Name, file.Subject.Length));
        await WebApp.Until(async () =>
        {
            // A new scope on every pass, so each check uses a fresh read context instead of
            // results cached by the previous one.
            await using var read = root.BeginLifetimeScope();
            return await read.Resolve<IndexingReadContext>().Items.AnyAsync(i => i.Id == itemId && i.Status == PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued);
        }, "The item never reached its queue");
        return (queueId, itemId);
    }
}
