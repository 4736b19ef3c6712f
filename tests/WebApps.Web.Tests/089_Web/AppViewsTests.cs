/*
 * Draws the apps' screens and checks the HTML they produce for real data. Each test first builds
 * its data: uploads through AppPagesTests' helper, pages stored through the page service or admin
 * API, or imported files. It then opens an administrator request with `adminRequest`. Next,
 * `controller` builds the action's controller with the route values MVC would give it. Finally,
 * `drawn` runs the returned view result through the app's view engine and HTML-decodes the output.
 * Screens reached by URL, such as the item screen and its process and move posts, go through
 * FormScreensTests' helpers instead. Each step takes a new request scope, as a browser's next
 * request would.
 */
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Bundle;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Controllers;
using PriraTor.WebApps.Web.Controllers.Apps;
using ReadStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;
using PageGroup = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Group;
using ProcessorV2 = PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2.ProcessorV2;

namespace WebApps.Web.Tests;

/// <summary>
/// The apps' screens (views written for the build), each action run as MVC runs it behind its licence filter and its
/// view found and drawn by the app's view engine: the indexing list, the item screen (its forms and links routed, its
/// metadata form processing the item; with auto-open, processing redirecting to the next waiting item's screen, and a
/// moved item redirected to its screen), the search page, the monitoring page, the coversheet's fields posted to print,
/// the files search with a file's history, and the in-tray.
/// </summary>
[Collection("Web app")]
public class AppViewsTests(WebApp app)
{
    [Fact]
    public async Task The_indexing_list_shows_the_queues_uploaded_items_each_linking_to_its_detail()
    {
        var (queueId, items) = await uploaded("views-list", "first.pdf", "second.pdf");
        var (scope, http) = adminRequest();
        await using (scope)
        {
            // Controller and action names must match the view's location, so the view engine finds
            // the List view.
            var list = controller<IndexingController>(scope, http, "List");
            var html = await drawn(list, await list.List(queueId));

            // The two uploads are the queue's only items, so the count reads 2.
            Assert.Contains("2 item(s)", html);
            foreach (var (name, itemId) in items)
                Assert.Contains($"<a href=\"/app/indexing/items/{itemId}?pageId=views-list&sourceQueueId={queueId}\">{name}</a>", html);
        }
    }

    [Fact]
    public async Task The_item_screens_forms_and_links_route_to_their_actions_and_its_form_processes_the_item()
    {
        var (queueId, items) = await uploaded("views-detail", "detail.pdf");
        // The item of the single upload, plus ids chosen up front for the action and its front
        // end, so the screen's markup can be matched against them.
        var (itemId, action, frontendId) = (items["detail.pdf"], Guid.NewGuid(), Guid.NewGuid());
        await using (var admin = RunUsers.AdminScope(app))
        {
            // A field, an action capturing metadata in a front end, and a group moving its items.
            var pages = admin.Resolve<IPageService>();
            // The page was created by the upload helper, so it is read back and updated rather
            // than stored anew.
            var page = (RIAPage)pages.GetPages().Single(p => p.Id == "views-detail");
            page.Fields = [new CustomField { FieldName = "reference", DisplayName = "Reference" }];
            page.Actions = [new CustomAction { Id = action, Name = "Capture", Frontends = [new CaptureFrontend { Id = frontendId, Name = "Check" }] }];
            pages.UpdatePage(page);
            // A group that enables moving items and holds this page is what puts the move forms on
            // the item screen.
            pages.UpdateGroups([new PageGroup { Id = Guid.NewGuid(), GroupName = "Desks", EnableMoveItems = true, MoveItemsName = "Move to", Pages = [new PageGroup.Page { Identifier = page.Id }] }]);
        }
        var (scope, _) = adminRequest();
        await using (scope)
        {
            // The page's bare address redirects to its default queue.
            Assert.Equal("/app/indexing/pages/views-detail/defaultQueue", (await FormScreensTests.send(scope, HttpMethods.Get, "/app/indexing/pages/views-detail")).Headers.Location);
            var html = await FormScreensTests.page(scope, $"/app/indexing/items/{itemId}?pageId=views-detail");

            // Takes the metadata form's action from the drawn screen, as a browser would post to
            // it.
            var process = Regex.Match(html, "<form action=\"([^\"]+)\" class=\"NORVETRA-MetaData-Form\"").Groups[1].Value;
            Assert.Equal($"/app/indexing/items/{itemId}/process?pageId=views-detail&queueId={queueId}", process);
            // The move target address appears twice on the screen.
            Assert.Equal(2, Regex.Matches(html, $"\"/app/indexing/items/{itemId}/move\"").Count);
            Assert.Contains($"href=\"/app/indexing/queues/{queueId}/list\"", html);
            foreach (var edit in new[] { "split", "editPdf", "deletePage", "rotatePage" })
                Assert.Contains($"form.attr(\"action\", \"/app/indexing/indexing/items/{itemId}/{edit}\")", html);
            Assert.Contains($"<form action=\"/api/app/indexing/frontends/{frontendId}/capture\" method=\"post\">", html);

            // Posts the viewer payload, an action payload naming the custom action with no
            // front-end data, and the field's value under its field name.
            await FormScreensTests.redirected(scope, process, new FormCollection(new Dictionary<string, StringValues>
                { ["data.viewer"] = "{\"include\":[]}", ["actionPayload"] = $"{{\"id\":\"{action}\",\"frontend\":[]}}", ["reference"] = "REF-7" }));
            // The action's run ends successfully, with the posted value.
            var run = await scope.Resolve<IndexingReadContext>().ProcessorsV2.Where(p => p.Item.Id == itemId).Select(p => p.Id).SingleAsync();
            ProcessorV2 processor = null!;
            // The run finishes asynchronously, so its event-sourced state is reloaded without
            // tracking until its status is Successful; the last load is kept.
            await WebApp.Until(() => Task.FromResult((processor = scope.Resolve<IRepository<IDomainEvent>>().GetNoTracking<ProcessorV2>(run)).Status
                == PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status.Successful), "The item was never processed");
            // The posted "reference" value must be in the run's metadata.
            Assert.Equal("REF-7", processor.Payload.Metadata.OfType<SingleMetadataItem>().Single(m => m.Id == "reference").Value);
        }
    }

    [Fact]
    public async Task The_item_screens_viewer_payload_reads_as_JSON_once_its_attribute_is_decoded()
    {
        var (_, items) = await uploaded("views-payload", "payload.pdf");
        var (scope, _) = adminRequest();
        await using (scope)
        {
            var response = await FormScreensTests.send(scope, HttpMethods.Get, $"/app/indexing/items/{items["payload.pdf"]}?pageId=views-payload");
            // Reads the raw response body, where the viewer payload is still HTML-encoded inside
            // its attribute.
            var payload = Regex.Match(Encoding.UTF8.GetString(((MemoryStream)response.Body).ToArray()), "<ria-viewer payload=\"([^\"]*)\"").Groups[1].Value;

            // Only after decoding does the attribute parse as a JSON object.
            Assert.Equal(Newtonsoft.Json.Linq.JTokenType.Object, Newtonsoft.Json.Linq.JToken.Parse(WebUtility.HtmlDecode(payload)).Type);
        }
    }

    [Fact]
    public async Task Processing_with_auto_open_oldest_opens_the_next_waiting_item_and_a_moved_item_lands_on_its_screen()
    {
        // Uploaded oldest first, named so that by name they come the other way round.
        var (queueId, items) = await uploaded("views-autoopen", "3-oldest.pdf", "2-indexed.pdf", "1-next.pdf");
        // A second page for the move below; its own queue gives the moved item somewhere to land.
        await AppPagesTests.uploaded(app, "views-autoopen-moved", Guid.NewGuid());
        var action = Guid.NewGuid();
        await using (var admin = RunUsers.AdminScope(app))
        {
            var pages = admin.Resolve<IPageService>();
            var page = (RIAPage)pages.GetPages().Single(p => p.Id == "views-autoopen");
            // A filesystem export stage writes into the app's folder, so processing has a stage to
            // run.
            page.Actions = [new CustomAction { Id = action, Name = "Export", Stages = [new FilesystemActionStage { Name = "Export", Alias = "export", Index = true,
                Directory = Path.Combine(app.Folder, "views-autoopen"), Outputs = new OutputSelection(), Naming = new UploadNamingSettings() }] }];
            // The page's auto-open as an administrator's stored page settings hold it (017 LegacyProcessDisplayConfiguration reads them).
            (page.AutoOpenNextFile, page.AutoOpenNextFileType) = (true, "oldest");
            pages.UpdatePage(page);
        }
        // The same form posts each processing request: the viewer payload and the export action
        // with no front-end data.
        var form = new FormCollection(new Dictionary<string, StringValues> { ["data.viewer"] = "{\"include\":[]}", ["actionPayload"] = $"{{\"id\":\"{action}\",\"frontend\":[]}}" });
        string process(string name) => $"/app/indexing/items/{items[name]}/process?pageId=views-autoopen&queueId={queueId}";

        var (scope, _) = adminRequest();
        await using (scope)
        {
            // Processing "2-indexed" first and waiting until it is Indexed leaves it out of the
            // waiting items.
            await FormScreensTests.redirected(scope, process("2-indexed.pdf"), form);
            await WebApp.Until(() => scope.Resolve<IndexingReadContext>().Items.AnyAsync(i => i.Id == items["2-indexed.pdf"] && i.Status == ReadStatus.Indexed), "The item was never indexed");
        }
        (scope, _) = adminRequest();
        await using (scope)
        {
            // With "2-indexed" indexed and "3-oldest" now processed, "1-next" is the only waiting
            // item, so auto-open redirects to its screen. The redirect's query keys are
            // capitalised.
            var next = await FormScreensTests.redirected(scope, process("3-oldest.pdf"), form);
            Assert.Equal($"/app/indexing/items/{items["1-next.pdf"]}?PageId=views-autoopen&QueueId={queueId}", next);
            // The redirect target must draw as a screen.
            await FormScreensTests.page(scope, next);
        }
        (scope, _) = adminRequest();
        await using (scope)
        {
            // Moving "1-next" to the other page redirects to the item's screen there, and that
            // screen must draw.
            var moved = await FormScreensTests.redirected(scope, $"/app/indexing/items/{items["1-next.pdf"]}/move?sourceQueueId={queueId}",
                new FormCollection(new Dictionary<string, StringValues> { ["moveTo.target"] = "views-autoopen-moved" }));
            await FormScreensTests.page(scope, moved);
        }
    }

    [Fact]
    public async Task The_processing_page_links_to_the_list_of_its_queue_on_its_page()
    {
        var (queueId, _) = await uploaded("views-processing", "processed.pdf");
        var (scope, http) = adminRequest();
        await using (scope)
        {
            var processing = controller<IndexingController>(scope, http, "Processing");
            var html = await drawn(processing, await processing.Processing(queueId));

            // The processing screen links back to its queue's list, with the page id in the query.
            Assert.Contains($"<a href=\"/app/indexing/queues/{queueId}/list?pageId=views-processing\">", html);
        }
    }

    [Fact]
    public async Task The_search_page_draws_its_form_and_a_terms_results_linking_to_their_detail()
    {
        var (queueId, items) = await uploaded("views-search", "needle-letter.pdf", "other.pdf");
        var (scope, http) = adminRequest();
        await using (scope)
        {
            var search = controller<SearchController>(scope, http, "Search");
            // Only "needle-letter.pdf" contains the term, so "other.pdf" must not appear.
            var html = await drawn(search, search.Search("needle"));

            Assert.Contains("<form method=\"get\" action=\"/search\">", html);
            Assert.Contains("<input type=\"text\" name=\"term\" value=\"needle\" />", html);
            Assert.Contains($"<a href=\"/app/indexing/items/{items["needle-letter.pdf"]}?pageId=views-search&sourceQueueId={queueId}\">needle-letter.pdf</a>", html);
            Assert.DoesNotContain("other.pdf", html);
        }
    }

    [Fact]
    public async Task The_monitoring_page_made_through_the_admin_api_lists_its_observee_linking_to_its_nodes()
    {
        var observee = Guid.NewGuid();
        var (client, _) = await RunUsers.Admin(app);
        using (client)
        {
            Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("/api/administration/apps/monitor/page", json($$"""
                {"id":"views-monitor","name":"Watched folders","observee":[{"type":"indexing","id":"{{observee}}","name":"Scans","enabled":true}]}
                """))).StatusCode);
        }
        var (scope, http) = adminRequest();
        await using (scope)
        {
            var monitoring = controller<MonitoringController>(scope, http, "Index");
            // The Index action draws the page named by its id, as stored through the admin API.
            var html = await drawn(monitoring, monitoring.Index("views-monitor"));

            Assert.Contains("<h1>Watched folders</h1>", html);
            // The observee is linked to its nodes endpoint on the monitoring API.
            Assert.Contains($"<a href=\"/api/app/monitor/pages/views-monitor/observees/{observee}/nodes\">Scans</a>", html);
        }
    }

    [Fact]
    public async Task The_coversheets_fields_page_posts_its_fields_to_print_which_shows_the_values()
    {
        var (client, _) = await RunUsers.Admin(app);
        using (client)
        {
            Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("/api/administration/apps/barcodeCoversheets/page", json("""
                {"id":"views-coversheet","name":"Coversheet","fields":[{"type":"custom","id":"reference","name":"Reference"}],"settings":{"outputFormat":"webPage","footerText":"Scan me"}}
                """))).StatusCode);
        }
        var (scope, http) = adminRequest();
        await using (scope)
        {
            // The urlName route value is given to the controller as MVC would supply it.
            var fields = controller<BCGController>(scope, http, "Fields", new { urlName = "views-coversheet" });
            var html = await drawn(fields, await fields.Fields("views-coversheet"));

            // The form as a browser posts it: to its action, each input by its name.
            var form = Regex.Match(html, "<form method=\"post\" action=\"(/bcg/print/[^\"]+)\">");
            Assert.Equal("/bcg/print/views-coversheet", form.Groups[1].Value);
            var input = Regex.Match(html, "<input type=\"text\" id=\"[^\"]*\" name=\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal("reference", input);
            // Sets the form on the shared context before building the Print controller, since
            // Print reads the posted form.
            http.Request.Form = new FormCollection(new Dictionary<string, StringValues> { [input] = "REF-42" });
            var post = controller<BCGController>(scope, http, "Print", new { urlName = "views-coversheet" });
            // With no data argument, Print redirects with the encoded form values in its route
            // values.
            var redirect = Assert.IsType<RedirectToActionResult>(await post.Print("views-coversheet", null));

            var print = controller<BCGController>(scope, http, "Print", new { urlName = "views-coversheet" });
            // With the redirect's data and the page name, Print draws the sheet showing the
            // values.
            html = await drawn(print, await print.Print((string)redirect.RouteValues!["data"]!, "views-coversheet", null));
            Assert.Contains("<dt>reference</dt><dd class=\"value\">REF-42</dd>", html);
            Assert.Contains("<p class=\"footer\">Scan me</p>", html);
            // The PDF link carries the same data, URL-encoded, so "=" becomes "%3D".
            Assert.Contains("<a href=\"/bcg/pdf/views-coversheet?data=reference%3DREF-42\">PDF</a>", html);
        }
    }

    [Fact]
    public async Task The_files_search_lists_both_files_of_the_name_and_a_files_history_shows_its_events()
    {
        // A fresh name per run means the search finds only the two files imported here.
        var name = $"letter-{Guid.NewGuid():N}.pdf";
        var (scope, http) = adminRequest();
        await using (scope)
        {
            var letters = new List<IFile>();
            foreach (var _ in new[] { 1, 2 })
            {
                // Each file goes in its own temporary folder, so two files with the same name can
                // exist.
                var path = Path.Combine(Directory.CreateTempSubdirectory("letters-").FullName, name);
                await File.WriteAllBytesAsync(path, "%PDF-1.4 letter"u8.ToArray());
                // The importer is made through its factory with default settings and imports one
                // file per call.
                letters.Add(await scope.Resolve<DefaultFileImporter.Create>()(new DefaultFileImporterConfiguration())
                    .Import(new[] { new System.IO.Abstractions.FileSystem().FileInfo.FromFileName(path) }));
            }

            var files = controller<FileController>(scope, http, "Index");
            // The files index draws the search form that posts to the search action.
            Assert.Contains("<form method=\"post\" action=\"/files/search\">", await drawn(files, await files.Index()));
            var search = controller<FileController>(scope, http, "Search");
            var html = await drawn(search, await search.Search(name));
            foreach (var letter in letters)
                Assert.Contains($"<a href=\"/files/{letter.Id}/history?searchTerm={name}\">{name}</a>", html);

            var history = controller<FileController>(scope, http, "History");
            // The history is drawn for the first imported file, with the search term passed
            // through.
            html = await drawn(history, await history.History(letters[0].Id.ToString(), name));
            // The stored file's event history is read back from the repository so the drawn rows
            // can be counted against it.
            var events = ((IBundle)scope.Resolve<IFileStorageRepository>().Get(letters[0].Id)).History;
            Assert.NotEmpty(events);
            // The screen draws one event row per stored event.
            Assert.Equal(events.Count(), Regex.Matches(html, "<tr class=\"event\">").Count);
            // The search term is kept in a hidden input, so the screen can return to the results.
            Assert.Contains($"<input type=\"hidden\" name=\"term\" value=\"{name}\" />", html);
        }
    }

    [Fact]
    public async Task The_intray_lists_the_uploaded_items_of_a_shared_queue_each_linking_to_its_detail()
    {
        var (queueId, items) = await uploaded("views-intray", "intray-first.pdf", "intray-second.pdf");
        var (scope, http) = adminRequest();
        await using (scope)
        {
            var intray = controller<IntrayController>(scope, http, "Index");
            var html = await drawn(intray, await intray.Index());

            // The shared section's count includes other tests' items, so only its form is checked.
            Assert.Matches("<h2>Shared \\([0-9]+\\)</h2>", html);
            foreach (var (name, itemId) in items)
                Assert.Contains($"<a href=\"/app/indexing/items/{itemId}?pageId=views-intray&sourceQueueId={queueId}\">{name}</a>", html);
        }
    }

    /// <summary>
    /// The container's root scope, whose accessors hold the current request's state.
    /// </summary>
    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();

    private static StringContent json(string body) => new(body, Encoding.UTF8, "application/json");

    /// <summary>A request of the run's administrator (its scope, and its context with the app's services); not async, so
    /// that the accessors' request state stays with the caller.</summary>
    private (ILifetimeScope Scope, DefaultHttpContext Http) adminRequest()
    {
        // The administrator scope is opened first, so the root accessor's HTTP context below is
        // the administrator's request.
        var scope = RunUsers.AdminScope(app);
        var http = (DefaultHttpContext)root.Resolve<IHttpContextAccessor>().HttpContext!;
        // Services the view engine and tag helpers resolve come from the administrator scope.
        http.RequestServices = new AutofacServiceProvider(scope);
        // Gives the request an endpoint, so code that reads the current endpoint finds one.
        http.SetEndpoint(new Endpoint(null, null, "app screen"));
        // Components that read the action context accessor see this request.
        root.Resolve<IActionContextAccessor>().ActionContext = new ActionContext(http, new RouteData(), new ActionDescriptor());
        return (scope, http);
    }

    /// <summary>The controller as MVC makes it for one of its actions (its route values name the controller and action).</summary>
    private static T controller<T>(ILifetimeScope scope, HttpContext http, string action, object? routeValues = null) where T : Controller
    {
        // Drops the "Controller" suffix: "IndexingController" becomes "Indexing", the name its
        // views are found by.
        var name = typeof(T).Name[..^"Controller".Length];
        // The extra route values go in first, then the controller and action are set over them.
        var route = new RouteData(new RouteValueDictionary(routeValues)) { Values = { ["controller"] = name, ["action"] = action } };
        // As a request of its own: its route values, and no URL helper of an earlier action (MVC keeps one in the request's items).
        http.Request.RouteValues = route.Values;
        http.Items.Remove(typeof(IUrlHelper));
        // Constructor arguments come from the scope's service provider, as MVC's activator fills
        // them.
        var controller = ActivatorUtilities.CreateInstance<T>(scope.Resolve<IServiceProvider>());
        // The descriptor's names let the view engine locate the action's view.
        controller.ControllerContext = new ControllerContext(new ActionContext(http, route, new ControllerActionDescriptor { ControllerName = name, ActionName = action }));
        return controller;
    }

    /// <summary>The view the action answered, found and drawn as MVC executes a view result.</summary>
    private static async Task<string> drawn(Controller controller, IActionResult result)
    {
        var body = new MemoryStream();
        // The response body is swapped for a memory stream, so the drawn HTML can be read back.
        controller.HttpContext.Response.Body = body;
        await Assert.IsType<ViewResult>(result).ExecuteResultAsync(controller.ControllerContext);
        // The HTML is decoded, so assertions compare plain text; for example, "&amp;" in a link
        // reads as "&".
        return WebUtility.HtmlDecode(Encoding.UTF8.GetString(body.ToArray()));
    }

    /// <summary>An indexing page with one shared queue, and documents uploaded to it (AppPagesTests' upload), with the
    /// queue and each document's item.</summary>
    private async Task<(Guid Queue, Dictionary<string, Guid> Items)> uploaded(string pageId, params string[] names)
    {
        // Every name is uploaded to this one type, so the page has exactly one queue.
        var type = Guid.NewGuid();
        var items = await AppPagesTests.uploaded(app, pageId, type, names.Select(name => (type, name)).ToArray());
        await using var scope = root.BeginLifetimeScope();
        // The queue's read-model id is found by its type, in a fresh scope.
        var queue = await scope.Resolve<IndexingReadContext>().Queues.Where(q => q.TypeId == type).Select(q => q.Id).SingleAsync();
        // Names are paired with item ids in upload order; ToDictionary throws if a name repeats.
        return (queue, names.Zip(items).ToDictionary(pair => pair.First, pair => pair.Second));
    }
}
