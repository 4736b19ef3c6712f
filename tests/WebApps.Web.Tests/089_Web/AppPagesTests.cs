/*
 * Exercises the user's side of pages an administrator creates through the admin API. The quick
 * link, shared in-tray and dashboard panel tests set up data over HTTP as the administrator. The
 * dashboard panel, coversheet and monitor actions sit behind licence filters. Those three tests
 * call the request handlers or controllers directly in an administrator scope, since only the MVC
 * pipeline runs those filters. For the monitor, an HTTP call first shows the refusal. The static
 * `uploaded` helper builds an indexing page with shared queues. It uploads documents through the
 * indexing upload request and waits for the read model to catch up. AppViewsTests reuses it.
 */
using System.Data;
using System.Net;
using System.Text;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json.Linq;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Monitoring.Query;
using PriraTor.WebApps.Web.Controllers.Apps;
using PriraTor.WebApps.Web.Models.Apps.Dashboard;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard;
using PriraTor.WebApps.Web.Requests.Apps.Dashboard.Requests.Models;
using MonitoringApi = PriraTor.WebApps.App.Monitoring.API.Controllers.MonitoringController;

namespace WebApps.Web.Tests;

/// <summary>
/// The user's side of the apps whose pages an administrator makes through the admin API: a quick link followed, the
/// shared in-tray over HTTP, and, behind their licence filters (the unlicensed app refuses them), a dashboard's data
/// panel, a barcode coversheet printed to PDF and a monitoring page's queue-type observee.
/// </summary>
[Collection("Web app")]
public class AppPagesTests(WebApp app)
{
    [Fact]
    public async Task A_quick_link_is_followed_to_its_target()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // Stores a quick-link page whose address is the target the link endpoint must redirect
            // to.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/quickLinks/page",
                json("""{"id":"apps-handbook","name":"Handbook","address":"https://example.com/handbook"}"""))).StatusCode);
            // The test reads the redirect response itself, so its Location header can be compared
            // with the stored address.
            var followed = await admin.GetAsync("/app/link?pageId=apps-handbook");
            Assert.Equal(HttpStatusCode.Redirect, followed.StatusCode);
            Assert.Equal("https://example.com/handbook", followed.Headers.Location!.ToString());
        }
    }

    [Fact]
    public async Task The_shared_intray_lists_two_uploaded_items_of_the_users_queue_with_their_count()
    {
        // All documents go to this one type, which is also the default, so the page gets a single
        // queue.
        var typeId = Guid.NewGuid();
        var items = await uploaded(app, "apps-intray", typeId, (typeId, "first.pdf"), (typeId, "second.pdf"));

        var (clerk, _) = await RunUsers.SignedIn(app, "intray-clerk", "Intray-Pass-1");
        using (clerk)
        {
            var listed = JObject.Parse(await clerk.GetStringAsync("/intray/shared"));
            // The shared in-tray also lists items of other tests' pages, so only the lines of this
            // page are compared.
            var lines = listed["items"]!.Where(l => (string?)l["pageId"] == "apps-intray").ToList();
            Assert.Equal(items.OrderBy(i => i), lines.Select(l => (Guid)l["id"]!).OrderBy(i => i));
            Assert.Equal(["first.pdf", "second.pdf"], lines.Select(l => (string?)l["name"]).Order());
            // The count covers every listed line, not just this page's, so it is compared with the
            // whole list.
            Assert.Equal(listed["items"]!.Count(), (int)listed["count"]!);
            // With countOnly the same count comes back, but with no items.
            var counted = JObject.Parse(await clerk.GetStringAsync("/intray/shared?countOnly=true"));
            Assert.Equal(((int)listed["count"]!, 0), ((int)counted["count"]!, counted["items"]!.Count()));
        }
    }

    [Fact]
    public async Task A_dashboard_table_panel_answers_the_rows_of_its_data_sources_query()
    {
        // The SQLite file sits in the app's folder, so the ODBC data source below can open it by
        // path.
        var database = Path.Combine(app.Folder, "figures.db");
        await using (var sqlite = new Microsoft.Data.Sqlite.SqliteConnection($"Data Source={database}"))
        {
            await sqlite.OpenAsync();
            await using var create = sqlite.CreateCommand();
            // Two rows are enough to check order and values; the query sorts by region, so North
            // (12) precedes South (30).
            create.CommandText = "create table totals (region text, amount integer); insert into totals values ('North', 12), ('South', 30);";
            await create.ExecuteNonQueryAsync();
        }
        var panelId = Guid.NewGuid();
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // The data source and query are stored first, and their returned ids bind the
            // dashboard's table panel to them.
            var source = JObject.Parse(await (await admin.PostAsync("/administration/connections/datasources",
                json($$"""{"name":"Figures","connectionString":"Driver=SQLite3;Database={{database}}","type":"System.Data.Odbc"}"""))).Content.ReadAsStringAsync());
            var query = JObject.Parse(await (await admin.PostAsync("/administration/connections/dataqueries",
                json("""{"name":"Totals","query":"select region, amount from totals order by region","type":"System.Data.Odbc"}"""))).Content.ReadAsStringAsync());
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/dashboard/page", json($$"""
                {"id":"apps-figures","name":"Figures","fields":[],"dataPanels":[{"type":"table","id":"{{panelId}}","name":"Totals",
                 "provider":"System.Data.Odbc","dataSourceId":"{{source["id"]}}","dataQueryId":"{{query["id"]}}"}]}
                """))).StatusCode);
        }

        // The administrator scope's HTTP context supplies the user that the panel request is
        // authorised with.
        await using var scope = RunUsers.AdminScope(app);
        var user = scope.Resolve<IHttpContextAccessor>().HttpContext!.User;
        // Sending the panel request through the mediator skips the controller's licence filter;
        // the empty fields payload means no field values feed the query.
        var tiles = await scope.Resolve<IMediator>().Send(new LoadDataPanelsRequest(new DashboardFieldsPayload(), "apps-figures", user));
        // One panel was stored, so exactly one tile comes back, and it must be a connection tile.
        var tile = Assert.IsType<DataTileConnection>(Assert.Single(tiles.DataTiles));
        Assert.Equal(("table", null), (tile.Type, tile.ErrorMessage));
        // Convert.ToInt64 compares the amount whatever integer type the reader gave the column.
        Assert.Equal([("North", 12L), ("South", 30L)], tile.Data.Rows.Cast<DataRow>().Select(r => ((string)r["region"], Convert.ToInt64(r["amount"]))));
    }

    [Fact]
    public async Task A_coversheet_printed_to_PDF_is_sent_on_to_its_PDF()
    {
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // Stores a coversheet page with one custom field and PDF output, so Print must hand on
            // to the PDF action.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/barcodeCoversheets/page", json("""
                {"id":"apps-cover","name":"Cover","fields":[{"type":"custom","id":"reference","name":"Reference"}],
                 "settings":{"barcodeType":"QR","barcodeDpi":96,"barcodeColumns":1,"outputFormat":"PDF"}}
                """))).StatusCode);
        }

        await using var scope = RunUsers.AdminScope(app);
        var http = scope.Resolve<IHttpContextAccessor>().HttpContext!;
        // The form holds the field's value under the field's id, as a browser posts it.
        http.Request.Form = new FormCollection(new Dictionary<string, StringValues> { ["reference"] = "INV-7" });
        // The controller is built by hand on the scope's context, so no licence filter runs around
        // its actions.
        var controller = new BCGController(scope.Resolve<IMediator>()) { ControllerContext = new ControllerContext { HttpContext = http } };

        // With no data argument, Print reads the posted form and redirects, carrying the encoded
        // values in its route values.
        var printed = Assert.IsType<RedirectToActionResult>(await controller.Print("apps-cover", (string)null!));
        // The link generator builds the redirect's path from its action and route values.
        // "reference=INV-7" is URL-encoded to "reference%3DINV-7", which shows the form values
        // travel in the data parameter.
        Assert.Equal("/bcg/pdf/apps-cover?data=reference%3DINV-7",
            app.Host.Services.GetRequiredService<LinkGenerator>().GetPathByAction(printed.ActionName!, "BCG", printed.RouteValues));
        // Calls the PDF action with the same data and urlName the redirect carries.
        var pdf = Assert.IsType<FileStreamResult>(await controller.PDF((string)printed.RouteValues!["data"]!, null!, (string)printed.RouteValues["urlName"]!));
        Assert.Equal("application/pdf", pdf.ContentType);
        // A PDF file begins with the bytes "%PDF", so the stream's first four bytes show that a
        // PDF was produced.
        Assert.Equal("%PDF"u8.ToArray(), new BinaryReader(pdf.FileStream).ReadBytes(4));
    }

    [Fact]
    public async Task A_queue_type_observee_lists_only_its_types_items_and_unlicensed_its_data_is_refused()
    {
        // Two types give the page two queues, and each queue gets one document, so the observee's
        // type filter has something to exclude.
        var (invoices, receipts) = (Guid.NewGuid(), Guid.NewGuid());
        // Invoices is the default type, so it is the first queue, and the receipt lands in the
        // second.
        await uploaded(app, "apps-monitored", invoices, (invoices, "invoice.pdf"), (receipts, "receipt.pdf"));
        var observee = Guid.NewGuid();
        var (admin, _) = await RunUsers.Admin(app);
        using (admin)
        {
            // No extension lists: the stored observee holds none.
            Assert.Equal(HttpStatusCode.OK, (await admin.PostAsync("/api/administration/apps/monitor/page", json($$"""
                {"id":"apps-monitor","name":"Monitor","observee":[{"type":"indexing","id":"{{observee}}","name":"Invoices","enabled":true,
                 "pageId":"apps-monitored","queueTypeId":"{{invoices}}"}]}
                """))).StatusCode);
            // Over HTTP the licence filter runs, so the unlicensed monitoring module answers 403
            // with its message.
            var refused = await admin.GetAsync($"/api/app/monitor/pages/apps-monitor/observees/{observee}/nodes");
            Assert.Equal(HttpStatusCode.Forbidden, refused.StatusCode);
            // The message comes back as a JSON string, so its quotes are trimmed before comparing.
            Assert.Equal("Module MTF unlicensed", (await refused.Content.ReadAsStringAsync()).Trim('"'));
        }

        await using var scope = RunUsers.AdminScope(app);
        var http = scope.Resolve<IHttpContextAccessor>().HttpContext!;
        // Building the API controller directly skips the licence filter, so the observee's data
        // itself can be checked.
        var controller = new MonitoringApi(scope.Resolve<IMediator>(), scope.Resolve<IObserveeQueryResolver>(), scope.Resolve<IPermissionsService>(),
            scope.Resolve<IPageManagementService>()) { ControllerContext = new ControllerContext { HttpContext = http } };
        // A null node id asks for the observee's root; it counts only the one item of the invoices
        // type.
        var root = (await controller.GetNode("apps-monitor", observee.ToString(), null)).Value!;
        Assert.Equal(("Invoices", 1), (root.Node.Name, root.Node.Items));
        var queue = Assert.Single(root.Children);
        // The queue child's id asks for that queue's node, whose children are its items: only the
        // invoice.
        var listed = (await controller.GetNode("apps-monitor", observee.ToString(), queue.Id)).Value!;
        Assert.Equal("invoice.pdf", Assert.Single(listed.Children).Name);
    }

    /// <summary>An indexing page with a shared queue type for each id (the first the default, named by their order),
    /// its queues, and the named documents uploaded to their types as the indexing API's upload sends them, listed in
    /// their queues (AppViewsTests' screens list them too).</summary>
    internal static async Task<Guid[]> uploaded(WebApp app, string pageId, Guid defaultType, params (Guid Type, string Name)[] documents)
    {
        // The container's root scope, used for read-model polls made outside the administrator
        // scope below.
        var root = app.Host.Services.GetRequiredService<ILifetimeScope>();
        // The default type comes first and repeats are dropped. For example, default A with
        // documents of types A and B gives [A, B]: queue A is "Invoices" and the default, and B is
        // "Receipts".
        var types = documents.Select(d => d.Type).Prepend(defaultType).Distinct().ToList();
        await using var scope = RunUsers.AdminScope(app);
        // A new indexing page with fresh ids for its standard actions and no custom actions.
        var page = new RIAPage
        {
            Id = pageId, Name = pageId, Enabled = true, Actions = [],
            DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
        };
        page.Queues.AddRange(types.Select((t, i) => new SharedQueue { Id = t, Name = i == 0 ? "Invoices" : "Receipts", Default = i == 0 }));
        scope.Resolve<IPageService>().CreatePage(page);
        // The page's queues are created only by this call; storing the page does not create them.
        await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage(pageId);
        // The read model fills asynchronously, so this waits until a queue exists for every type.
        // Each poll opens a new scope, so it reads through a fresh context.
        await WebApp.Until(async () =>
        {
            await using var read = root.BeginLifetimeScope();
            return await read.Resolve<IndexingReadContext>().Queues.CountAsync(q => types.Contains(q.TypeId)) == types.Count;
        }, "The page's queues never reached the read model");

        // The upload request is looked up by name in the assembly of BulkProcessItems; passing
        // true makes GetType throw if the name is absent.
        var upload = typeof(BulkProcessItems).Assembly.GetType("PriraTor.WebApps.App.Indexing.API.Requests.UploadFileRequest", true)!;
        var items = new List<Guid>();
        foreach (var (type, name) in documents)
        {
            var payload = new PostCreateUploadRequestModel { Filename = name, Target = new UploadTarget { PageId = pageId, QueueTypeId = type } };
            // Each upload sends the name and target, a small stream that starts with a PDF header,
            // and the administrator scope's user.
            var request = Activator.CreateInstance(upload, payload, new MemoryStream("%PDF-1.4"u8.ToArray()), scope.Resolve<IHttpContextAccessor>().HttpContext!.User)!;
            var response = (UploadItemResponseModel)(await scope.Resolve<IMediator>().Send(request))!;
            Assert.True(response.Success);
            // Item ids are kept in the documents' order, so callers can pair them with their
            // names.
            items.Add(response.ItemId!.Value);
        }
        // Uploaded items reach their queues' lists asynchronously, so this waits until every
        // returned id has a list entry.
        await WebApp.Until(async () =>
        {
            await using var read = root.BeginLifetimeScope();
            return await read.Resolve<IndexingReadContext>().ListItems.CountAsync(l => items.Contains(l.ItemId)) == items.Count;
        }, "The uploaded items never reached their queues");
        return items.ToArray();
    }

    /// <summary>
    /// The container's root scope, from which fresh read scopes are opened.
    /// </summary>
    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();

    /// <summary>
    /// Wraps a raw JSON text as a UTF-8 request body for the admin API posts.
    /// </summary>
    private static StringContent json(string body) => new(body, Encoding.UTF8, "application/json");
}
