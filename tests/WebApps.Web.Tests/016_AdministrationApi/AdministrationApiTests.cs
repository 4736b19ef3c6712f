/*
 * Exercises the administration API of the shared started app. Forms, uploads and indexing pages
 * are created, read back, cloned, exported and deleted over HTTP, and duplicate or clashing ids
 * must be refused without changing stored pages. Other tests reach past HTTP into the app's
 * Autofac container, Quartz scheduler and indexing read model to check scheduled jobs, per-page
 * queues, uploads sent through MediatR and a bulk index run. Read-model checks poll with
 * WebApp.Until, because queues and item statuses arrive there after the request that caused them
 * has returned. Every test uses its own page ids, since all tests share the app and its stored
 * pages.
 */
using System.Net;
using System.Security.Claims;
using System.Text;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Indexing.ReadModel;
using Status = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;
using PriraTor.WebApps.Indexing.Services;

namespace WebApps.Web.Tests;

/// <summary>The administration API (016) on the started app, over HTTP, for the run's signed-in administrator.</summary>
[Collection("Web app")]
public class AdministrationApiTests(WebApp app)
{
    [Fact]
    public async Task An_administrator_creates_a_forms_page_that_the_admin_API_then_lists()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            var created = await admin.PostAsync("/api/administration/apps/forms/page", json("""{"id":"admin-api-leave","name":"Leave form","fields":[]}"""));
            Assert.Equal(HttpStatusCode.OK, created.StatusCode);
            Assert.Equal("admin-api-leave", (string?)JObject.Parse(await created.Content.ReadAsStringAsync())["id"]);

            var listed = await admin.GetAsync("/api/administration/pages");
            Assert.Equal(HttpStatusCode.OK, listed.StatusCode);
            var page = Assert.Single(JArray.Parse(await listed.Content.ReadAsStringAsync()), p => (string?)p["id"] == "admin-api-leave");
            Assert.Equal("Leave form", (string?)page["name"]);
            // A forms page is listed with the type dfa.
            Assert.Equal("dfa", (string?)page["type"]);
        }
    }

    [Fact]
    public async Task A_forms_page_with_a_lookup_grid_field_is_saved_and_read_back()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The lookup grid field nests its own column list, and one custom column must survive
            // the round trip.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page",
                json("""{"id":"grid-orders","name":"Orders","fields":[{"type":"lookupGrid","id":"lines","name":"Order lines","columns":[{"type":"custom","id":"item","name":"Item"}]}]}"""))).StatusCode);
            var field = Assert.Single(JObject.Parse(await admin.GetStringAsync("/api/administration/apps/forms/page/grid-orders"))["fields"]!);
            Assert.Equal(("lookupGrid", "lines", "item"), ((string?)field["type"], (string?)field["id"], (string?)Assert.Single(field["columns"]!)["id"]));
        }
    }

    [Fact]
    public async Task A_forms_page_with_rating_and_Likert_fields_is_saved_and_read_back_and_settings_are_saved_after_it()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json("""
                {"id":"survey-service","name":"Service survey","fields":[
                  {"type":"rating","id":"stars","name":"Stars","ratingsSelectionValues":[{"name":"Poor"},{"name":"Great"}]},
                  {"type":"likert","id":"opinion","name":"Opinion","likertQuestions":[{"name":"Speed"}],"likertAnswers":[{"name":"Agree"}]}]}
                """))).StatusCode);
            var fields = JObject.Parse(await admin.GetStringAsync("/api/administration/apps/forms/page/survey-service"))["fields"]!;
            Assert.Equal(new[] { ("rating", "stars"), ("likert", "opinion") }, fields.Select(f => ((string?)f["type"], (string?)f["id"])));
            // Only names were posted for the options, yet each read-back option carries a value.
            // The second rating option must read Great, and the only Likert answer must read
            // Agree.
            Assert.Equal(("Great", "Agree"), ((string?)fields[0]!["ratingsSelectionValues"]![1]!["value"], (string?)fields[1]!["likertAnswers"]![0]!["value"]));

            // Saving a plain page after the survey page checks that the stored rating and Likert
            // fields do not break later saves.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json("""{"id":"survey-after","name":"After","fields":[]}"""))).StatusCode);
        }
    }

    [Fact]
    public async Task A_user_who_is_no_administrator_is_refused_and_an_existing_page_id_is_not_created_again()
    {
        var (user, _) = await RunUsers.SignedIn(app, "not-an-admin", "Plain-Pass-1");
        using (user)
        {
            // The cookie scheme answers a refused user with its access-denied page.
            var refused = await user.GetAsync("/api/administration/pages");
            Assert.Equal(HttpStatusCode.Redirect, refused.StatusCode);
            Assert.StartsWith("/Account/AccessDenied", refused.Headers.Location!.AbsolutePath);
        }

        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json("""{"id":"twice-leave","name":"Once","fields":[]}"""))).StatusCode);
            // Posting the same id again must fail. The stored page keeps its first name, Once, and
            // is listed exactly once.
            var again = await admin.PostAsync("/api/administration/apps/forms/page", json("""{"id":"twice-leave","name":"Twice","fields":[]}"""));
            Assert.False(again.IsSuccessStatusCode);
            var pages = JArray.Parse(await (await admin.GetAsync("/api/administration/pages")).Content.ReadAsStringAsync());
            Assert.Equal("Once", (string?)Assert.Single(pages, p => (string?)p["id"] == "twice-leave")["name"]);
        }
    }

    [Fact]
    public async Task A_forms_page_is_not_updated_onto_the_id_of_another_page()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            foreach (var (id, name) in new[] { ("renamed-leave", "Leave"), ("renamed-travel", "Travel") })
                Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/forms/page", json($$"""{"id":"{{id}}","name":"{{name}}","fields":[]}"""))).StatusCode);

            // A PUT to renamed-leave whose body carries the id renamed-travel must fail. Both
            // pages must remain, each under its own id, with Travel's name unchanged.
            var clash = await admin.PutAsync("/api/administration/apps/forms/page/renamed-leave", json("""{"id":"renamed-travel","name":"Leave","fields":[]}"""));
            Assert.False(clash.IsSuccessStatusCode);
            var pages = JArray.Parse(await (await admin.GetAsync("/api/administration/pages")).Content.ReadAsStringAsync());
            Assert.Equal("Travel", (string?)Assert.Single(pages, p => (string?)p["id"] == "renamed-travel")["name"]);
            Assert.Single(pages, p => (string?)p["id"] == "renamed-leave");
        }
    }

    [Fact]
    public async Task An_uploads_page_posted_without_permissions_is_created()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The body has no permissions key at all, and the create must still succeed.
            var created = await admin.PostAsync("/api/administration/apps/uploads/page", json("""{"id":"admin-api-uploads","name":"Send files","fields":[]}"""));
            Assert.Equal(HttpStatusCode.OK, created.StatusCode);
            Assert.Equal("admin-api-uploads", (string?)JObject.Parse(await created.Content.ReadAsStringAsync())["id"]);
        }
    }

    [Fact]
    public async Task Indexing_pages_an_administrator_creates_are_cloned_exported_deleted_and_answered_by_their_id()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // Two indexing pages are created, each with the one custom field amount.
            foreach (var id in new[] { "admin-api-invoices", "admin-api-receipts" })
                Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/indexing/page",
                    json($$"""{"id":"{{id}}","name":"{{id}}","fields":[{"type":"custom","id":"amount","name":"Amount"}]}"""))).StatusCode);

            // A clone takes its own id as its URL name.
            var cloned = await admin.PostAsync("/api/administration/pages/admin-api-invoices/clone", null);
            Assert.Equal(HttpStatusCode.OK, cloned.StatusCode);
            var clone = JObject.Parse(await cloned.Content.ReadAsStringAsync());
            Assert.Equal((string?)clone["id"], (string?)clone["url"]);

            // Export is a POST of page ids. Its body uses PascalCase names and $values arrays,
            // unlike the camelCase API answers, so it is read through Pages.$values and
            // Fields.$values.
            var export = await admin.PostAsync("/api/administration/pages", json("""["admin-api-receipts"]"""));
            Assert.Equal(HttpStatusCode.OK, export.StatusCode);
            var exported = Assert.Single(JObject.Parse(await export.Content.ReadAsStringAsync())["Pages"]!["$values"]!);
            Assert.Equal(("admin-api-receipts", "amount"), ((string?)exported["Id"], (string?)Assert.Single(exported["Fields"]!["$values"]!)["FieldName"]));

            // Delete takes a JSON array of ids in a DELETE body, so the request is built by hand.
            // The page that is not deleted keeps a URL equal to its id.
            var deleted = await admin.SendAsync(new HttpRequestMessage(HttpMethod.Delete, "/api/administration/pages/delete") { Content = json("""["admin-api-receipts"]""") });
            Assert.Equal(HttpStatusCode.OK, deleted.StatusCode);
            var pages = JArray.Parse(await admin.GetStringAsync("/api/administration/pages"));
            Assert.DoesNotContain(pages, p => (string?)p["id"] == "admin-api-receipts");
            Assert.Equal("admin-api-invoices", (string?)Assert.Single(pages, p => (string?)p["id"] == "admin-api-invoices")["url"]);

            // The non-administration pages endpoint answers the remaining page by its id.
            Assert.Equal("admin-api-invoices", (string?)JObject.Parse(await admin.GetStringAsync("/api/pages/admin-api-invoices"))["id"]);
        }
    }

    [Fact]
    public async Task A_PriraTor_instance_without_an_endpoint_is_refused_with_its_validator_s_message_and_one_with_an_endpoint_is_created()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // An empty endpoint is refused with 400 and exactly one error. Its name is the
            // property path Instance.Endpoint and its message is the validator's own text.
            var refused = await admin.PostAsync("/api/administration/prirator/instances/create", json("""{"name":"No endpoint","endpoint":"","authentication":{"authenticationType":"none"}}"""));
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            var error = Assert.Single(JObject.Parse(await refused.Content.ReadAsStringAsync())["errors"]!);
            Assert.Equal(("Instance.Endpoint", "'Endpoint' must not be empty."), ((string?)error["name"], (string?)error["message"]));

            var created = await admin.PostAsync("/api/administration/prirator/instances/create", json("""{"name":"With endpoint","endpoint":"http://127.0.0.1:9/","authentication":{"authenticationType":"none"}}"""));
            Assert.Equal(HttpStatusCode.OK, created.StatusCode);
            var instances = JArray.Parse(await admin.GetStringAsync("/api/administration/prirator/instances"));
            Assert.DoesNotContain(instances, i => (string?)i["name"] == "No endpoint");
            // The refused instance is never listed. The created one is listed once, under the id
            // its create returned.
            Assert.Equal((string?)JObject.Parse(await created.Content.ReadAsStringAsync())["id"], (string?)Assert.Single(instances, i => (string?)i["name"] == "With endpoint")["id"]);
        }
    }

    [Fact]
    public async Task Every_job_the_scheduler_puts_on_stays_listed_and_runs_after_its_last_trigger_ended()
    {
        // The thumbnail generator runs once at the start; reminders and training end with no remind or training day set.
        var ended = new[] { "indexingThumbnailGenerator", "indexingReminder", "classificationTraining" };
        // The scheduler is taken from the app's service provider, so this checks the live jobs.
        var scheduler = app.Host.Services.GetRequiredService<Quartz.IScheduler>();
        // No triggers left for a job means its first run has ended. Running them on demand before
        // that could overlap with their own run.
        await WebApp.Until(async () => (await Task.WhenAll(ended.Select(job => scheduler.GetTriggersOfJob(new Quartz.JobKey(job))))).All(t => t.Count == 0),
            "A job's first run never ended");

        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            var listed = JArray.Parse(await admin.GetStringAsync("/api/administration/jobs/list")).Select(j => (string?)j["jobName"]).ToArray();
            // Every job the scheduler puts on must stay listed, including the three whose triggers
            // are gone.
            Assert.All(ended.Concat(new[] { "thumbnailRendering", "indexingLogCleanup", "licenseSync", "runReports", "searchServiceIndex", "storageContextCleanup",
                "indexingFilesCleanup", "indexingNotification", "indexingImport", "smtpProcessor", "indexingDigest", "indexingIntraySummary", "formSavedCleanup",
                "formApprovedCleaner", "formSubmissionCleaner", "formSessionCleaner", "claimKeepAlive", "metadataCopy", "indexingReadFilesUpdater" }), job => Assert.Contains(job, listed));
            // Each job whose trigger has ended can still be run on demand and answers 200.
            foreach (var job in ended)
                Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync($"/api/administration/jobs/run?jobName={job}", null)).StatusCode);
        }
    }

    [Fact]
    public async Task An_indexing_page_posted_with_two_queue_types_a_user_and_a_capture_dialog_keeps_them_and_takes_the_user_s_upload_into_each()
    {
        var (shared, personal) = (Guid.NewGuid(), Guid.NewGuid());
        await RunUsers.Ensure(app, "queue-clerk", "Clerk-Pass-1");
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        // Validating the clerk's password yields her principal. It is used below as the current
        // user and as the uploader.
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("queue-clerk", "Clerk-Pass-1", out var clerk));
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The $$$ raw string makes triple braces interpolate the queue ids, while single and
            // double braces stay literal JSON. The page grants the clerk as a user, with a shared
            // default queue, a personal queue and one action whose capture frontend has one field.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/indexing/page", json($$$"""
                {"id":"admin-api-post","name":"Post","fields":[],"permissions":{"users":[{"grant":true,"principal":{"type":"user","id":"queue-clerk"}}],"managers":[],"owners":[]},
                 "queues":[{"id":"{{{shared}}}","name":"Inbox","type":"shared","default":true},{"id":"{{{personal}}}","name":"Mine","type":"personal"}],
                 "actions":[{"name":"Approve","frontends":[{"discriminator":"capture","fields":[{"type":"custom","id":"reference","name":"Reference"}]}]}]}
                """))).StatusCode);
            var page = JObject.Parse(await admin.GetStringAsync("/api/administration/apps/indexing/page/admin-api-post"));
            // Both queues must come back in the posted order, each with its id and type.
            Assert.Equal(new[] { (shared.ToString(), "shared"), (personal.ToString(), "personal") },
                page["queues"]!.Select(q => ((string?)q["id"], (string?)q["type"])).ToArray());
            Assert.Equal("queue-clerk", (string?)Assert.Single(page["permissions"]!["users"]!)["principal"]!["id"]);
            Assert.Equal("reference", (string?)Assert.Single(Assert.Single(Assert.Single(page["actions"]!)["frontends"]!)["fields"]!)["id"]);
        }

        // The clerk's personal queue is made by the app on her next request.
        var (signedIn, _) = await RunUsers.SignedIn(app, "queue-clerk", "Clerk-Pass-1");
        using (signedIn)
            await signedIn.GetAsync("/");
        // A count of 2 means one read-model queue for each type: the shared queue and the clerk's
        // personal one. More than one personal queue would fail this.
        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            return await scope.Resolve<IndexingReadContext>().Queues.CountAsync(q => q.TypeId == shared || q.TypeId == personal) == 2;
        }, "The page's queues never reached the read model");
        foreach (var type in new[] { shared, personal })
        {
            // The root's accessor gets a context whose user is the clerk before the scope begins,
            // so code resolved in the scope sees her as the current user.
            root.Resolve<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = (ClaimsPrincipal)clerk };
            await using var scope = root.BeginLifetimeScope();
            // UploadFileRequest is found by name in the assembly that holds BulkProcessItems, and
            // GetType throws if it is missing. It is built from the upload model targeting one
            // queue type, a small file stream and the clerk.
            var request = Activator.CreateInstance(typeof(BulkProcessItems).Assembly.GetType("PriraTor.WebApps.App.Indexing.API.Requests.UploadFileRequest", true)!,
                new PostCreateUploadRequestModel { Filename = "letter.pdf", Target = new UploadTarget { QueueTypeId = type } }, new MemoryStream(new byte[] { 37, 80, 68, 70 }), clerk)!;
            var item = ((UploadItemResponseModel)(await scope.Resolve<IMediator>().Send(request))!).ItemId;
            // The uploaded item must land in a queue of the type it targeted, for both the shared
            // and the personal queue.
            Assert.Equal(type, await scope.Resolve<IndexingReadContext>().Items.Where(i => i.Id == item).Select(i => i.Queue.TypeId).SingleAsync());
        }
    }

    [Fact]
    public async Task An_indexing_page_posted_with_its_display_settings_reads_them_back_and_the_app_reads_them_from_the_stored_page()
    {
        var action = Guid.NewGuid();
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The bulk actions list refers to the page's action by its id. Triple braces
            // interpolate it, as in the queue test.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/indexing/page", json($$$"""
                {"id":"admin-api-display","name":"Display","fields":[],"actions":[{"id":"{{{action}}}","name":"Approve"}],
                 "display":{"general":{"editPdfEnabled":true,"splitEnabled":true},"list":{"defaultListCount":50,"detail":{"bulkActions":{"actions":["{{{action}}}"]}} },
                            "process":{"autoOpenType":"fileModified","autoOpenOrder":"ascending"}} }
                """))).StatusCode);
            var display = JObject.Parse(await admin.GetStringAsync("/api/administration/apps/indexing/page/admin-api-display"))["display"]!;
            // Enum values come back as strings, so they are parsed ignoring case before they are
            // compared with the enum members.
            Assert.Equal((true, true, 50, action.ToString(), AutoOpenType.FileModified, AutoOpenOrder.Ascending),
                ((bool)display["general"]!["editPdfEnabled"]!, (bool)display["general"]!["splitEnabled"]!, (int)display["list"]!["defaultListCount"]!,
                 (string?)Assert.Single(display["list"]!["detail"]!["bulkActions"]!["actions"]!), Enum.Parse<AutoOpenType>((string)display["process"]!["autoOpenType"]!, true),
                 Enum.Parse<AutoOpenOrder>((string)display["process"]!["autoOpenOrder"]!, true)));
        }

        // The stored page is read through the page service. The list's defaultListCount is stored
        // as DefaultShowCount, and each bulk action is stored as a reference with an Id.
        await using var scope = RunUsers.AdminScope(app);
        var stored = scope.Resolve<IPageManagementService>().GetPages().OfType<IIndexingPage>().Single(p => p.Id == "admin-api-display").Display;
        Assert.Equal((true, true, 50, action, AutoOpenType.FileModified, AutoOpenOrder.Ascending),
            (stored.General.EditPdfEnabled, stored.General.SplitEnabled, stored.List.DefaultShowCount, Assert.Single(stored.List.Detail.BulkActions).Id, stored.Process.AutoOpenType, stored.Process.AutoOpenOrder));
    }

    [Fact]
    public async Task A_bulk_index_started_over_the_admin_API_indexes_two_waiting_items_and_reports_its_run()
    {
        var type = Guid.NewGuid();
        var items = new List<Guid>();
        await using (var scope = RunUsers.AdminScope(app))
        {
            // The page is created directly through the page service rather than over HTTP. Its
            // built-in action ids are given fresh values, and then its queues are created.
            scope.Resolve<IPageService>().CreatePage(new RIAPage
            {
                Id = "bulk-index-invoices", Name = "Bulk index", Enabled = true, Actions = Array.Empty<CustomAction>(),
                Queues = { new SharedQueue { Id = type, Name = "Inbox", Default = true } },
                DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
            });
            await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage("bulk-index-invoices");
        }
        foreach (var name in new[] { "first.pdf", "second.pdf" })
        {
            // Each upload first waits for the page's queue to reach the read model, because the
            // upload targets the queue by its type id.
            await WebApp.Until(async () =>
            {
                await using var scope = RunUsers.AdminScope(app);
                return await scope.Resolve<IndexingReadContext>().Queues.AnyAsync(q => q.TypeId == type);
            }, "The page's queue never reached the read model");
            await using var upload = RunUsers.AdminScope(app);
            // The request is built by reflection, as in the queue test. It is sent with the user
            // of the admin scope's current HttpContext, and ItemId must have a value.
            var request = Activator.CreateInstance(typeof(BulkProcessItems).Assembly.GetType("PriraTor.WebApps.App.Indexing.API.Requests.UploadFileRequest", true)!,
                new PostCreateUploadRequestModel { Filename = name, Target = new UploadTarget { QueueTypeId = type } }, new MemoryStream(new byte[] { 37, 80, 68, 70 }),
                upload.Resolve<IHttpContextAccessor>().HttpContext!.User)!;
            items.Add(((UploadItemResponseModel)(await upload.Resolve<IMediator>().Send(request))!).ItemId!.Value);
        }
        // Both uploads must reach Enqueued before the bulk index starts, otherwise it could find
        // nothing waiting.
        await WebApp.Until(() => statuses(items, Status.Enqueued), "The uploads never reached their queue");

        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The cutoff is one minute in the future, so both items count as older than it. It is
            // sent URL-escaped in round-trip format.
            var olderThan = Uri.EscapeDataString(DateTime.UtcNow.AddMinutes(1).ToString("o"));
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync($"/api/administration/indexing/bulkIndex?olderThan={olderThan}", null)).StatusCode);
            await WebApp.Until(() => statuses(items, Status.Indexed), "The bulk index never indexed the items");
            var info = JObject.Parse(await admin.GetStringAsync("/api/administration/indexing/bulkIndex/info"));
            Assert.Equal("Bulk Index", (string?)info["operation"]);
            // Once indexed, nothing older than the cutoff is left waiting, and the count endpoint
            // answers with the bare text 0.
            Assert.Equal("0", await admin.GetStringAsync($"/api/administration/indexing/bulkIndex/count?olderThan={olderThan}"));
        }
    }

    /// <summary>
    /// Opens a fresh scope on each call, so every poll reads the read model anew. It returns true
    /// only when every item has the given status; for two items with one indexed, the count is 1,
    /// not 2, so it returns false.
    /// </summary>
    private async Task<bool> statuses(List<Guid> items, Status status)
    {
        await using var scope = app.Host.Services.GetRequiredService<ILifetimeScope>().BeginLifetimeScope();
        return await scope.Resolve<IndexingReadContext>().Items.CountAsync(i => items.Contains(i.Id) && i.Status == status) == items.Count;
    }

    private static StringContent json(string body) => new(body, Encoding.UTF8, "application/json");
}
