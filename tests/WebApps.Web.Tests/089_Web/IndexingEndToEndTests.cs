/*
 * Runs one long indexing scenario on the shared started app, mostly by sending mediator requests
 * inside admin scopes and polling the indexing read model until each asynchronous effect appears.
 * A page with two queue types, three actions and an OCR pre-processing stage is created and its
 * queues are ensured, then two generated PDFs are dropped in the watched folder for the scheduler
 * to import. Each item's failed pre-processor is inspected, cancelled and skipped; one item is
 * then claimed and processed through two actions, with the run's payload read back from the event
 * store. The SMTP notification settings are swapped for a listener that never answers and restored
 * in a finally block.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Claims;
using Autofac;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using Mivoza.Pdf;
using Mivoza.Pdf.Graphics;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.App.Indexing.API.Requests;
using PriraTor.WebApps.App.Indexing.API.Requests.Processing;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Indexing.Services;
using Claim = System.Security.Claims.Claim;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Web.Requests.Apps.Indexing;
using ReadStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;
using PreProcessorStatus = PriraTor.WebApps.Indexing.ReadModel.PreProcessing.Status;
using ProcessorV2 = PriraTor.WebApps.Indexing.Domain.Aggregates.ProcessorV2.ProcessorV2;

namespace WebApps.Web.Tests;

/// <summary>
/// Indexing end to end on the started app: PDFs dropped in a page's watched import folder are imported by the app's
/// scheduler; the page's OCR pre-processing stage stops at the PDF engine's licence refusal; the failed pre-processor is
/// cancelled (its status answers so) and skipped into the queue. One item is claimed (a second user's claim sent right
/// after is refused) and indexed from the item view's posted fields: its action routes it, the next exports it with
/// its text and indexes it. The other is held by an action mailing a server that never answers: the search finds it in
/// flight and its run is cancelled.
/// </summary>
[Collection("Web app")]
public class IndexingEndToEndTests(WebApp app)
{
    /// <summary>
    /// Role claim value given to the second principal, so its claim is refused because the item is
    /// already held, not for lack of the role.
    /// </summary>
    private const string Administrator = "http://norvetra.prirator.com.au/security/roles/administrator";

    [Fact]
    public async Task Imported_pdfs_are_pre_processed_claimed_indexed_from_posted_fields_exported_searched_and_cancelled()
    {
        // The PDFs go into an "Invoices" subfolder while the import configuration watches its
        // parent; the export folder is not created here.
        var import = Directory.CreateDirectory(Path.Combine(app.Folder, "e2e-import", "Invoices")).FullName;
        var export = Path.Combine(app.Folder, "e2e-export");
        // typeId is the default queue type imported items land in, and approvedType the one the
        // Approve action routes to; the queues' own ids are looked up later by these type ids.
        var typeId = Guid.NewGuid();
        var approvedType = Guid.NewGuid();
        var approve = new CustomAction { Id = Guid.NewGuid(), Name = "Approve", Stages = new CustomActionStage[]
            { new RouteActionStage { Name = "Route", Alias = "route", Target = new QueueLookup { QueueType = new QueueTypeTarget { Id = approvedType } } } } };
        // The export directory is a template filled from each item's InvoiceNumber field, so the
        // exported file lands in a folder named after the posted value; the test waits for the
        // Indexed status after this action runs.
        var exportAction = new CustomAction { Id = Guid.NewGuid(), Name = "Export", Stages = new CustomActionStage[]
        {
            new FilesystemActionStage { Name = "Export", Alias = "export", Index = true, Directory = Path.Combine(export, "{{ fields[\"InvoiceNumber\"] }}"),
                Outputs = new OutputSelection(), Naming = new UploadNamingSettings() }
        } };
        // This action's single stage sends mail, which the test holds in flight by pointing the
        // SMTP settings at a silent listener.
        var hold = new CustomAction { Id = Guid.NewGuid(), Name = "Mail", Stages = new CustomActionStage[]
            { new SmtpActionStage { Name = "Mail", Alias = "mail", To = "bob@example.test", From = "indexing@example.test", Subject = "Invoice", Body = "Approve",
                Selection = new OutputSelection(), Naming = new UploadNamingSettings() } } };
        // The six button ids are fresh Guids, and the fields' names are the keys the process
        // helper posts.
        var page = new RIAPage
        {
            Id = "e2e-invoices", Name = "E2E invoices", Enabled = true, Actions = new[] { approve, exportAction, hold },
            Queues = { new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Id = typeId, Name = "Invoices", Default = true },
                new PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.SharedQueue { Id = approvedType, Name = "Approved" } },
            Fields = new List<Field> { new CustomField { FieldName = "InvoiceNumber", DisplayName = "Invoice number" }, new DateField { FieldName = "InvoiceDate", DisplayName = "Invoice date", Format = "dd/mm/yyyy" } },
            Imports = new ImportConfiguration[] { new FileSystemImportConfiguration { Id = Guid.NewGuid(), Name = "Scans", Enabled = true, ImportDirectory = Path.GetDirectoryName(import) } },
            DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
        };
        page.PreProcessing.Stages.Add(new PreProcessingStage { Name = "OCR", ShortName = "ocr", Processor = new OCRPreProcessingStage() });
        await using (var scope = RunUsers.AdminScope(app))
        {
            // The page is created and its queues are created explicitly; the poll below waits
            // until they appear in the read model.
            scope.Resolve<IPageService>().CreatePage(page);
            await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage(page.Id);
        }
        Guid approvedQueue = Guid.Empty;
        // FirstOrDefaultAsync yields Guid.Empty until the Approved queue's row exists; its id is
        // kept to check routing later.
        await WebApp.Until(async () => (approvedQueue = await read(r => r.Queues.Where(q => q.TypeId == approvedType).Select(q => q.Id).FirstOrDefaultAsync())) != Guid.Empty,
            "The page's queues never reached the read model");

        // Two settled PDFs in the watched folder; the scheduler's import job takes them on its own.
        foreach (var name in new[] { "invoice-42.pdf", "hold-43.pdf" })
        {
            // Both files get identical content, so the items are told apart only by file name.
            File.WriteAllBytes(Path.Combine(import, name), pdf("Invoice INV-42"));
            // Backdating the last access time by five minutes is what makes each file count as
            // settled.
            File.SetLastAccessTimeUtc(Path.Combine(import, name), DateTime.UtcNow.AddMinutes(-5));
        }
        // Maps file name to item id; TryAdd skips items already seen so repeated polls do not
        // throw, and "|| true" keeps All from stopping at the first repeat.
        var items = new Dictionary<string, Guid>();
        await WebApp.Until(async () => (await read(r => r.Items.AsNoTracking().Include(i => i.File).Where(i => i.Queue.TypeId == typeId).ToListAsync()))
            .All(i => items.TryAdd(i.File.Name, i.Id) || true) && items.Count == 2, "The scheduler never imported the files", 1200);
        // Once both items exist, the watched folder must be empty.
        Assert.Empty(Directory.GetFiles(import));

        foreach (var item in items.Values)
        {
            // The OCR stage reaches the PDF engine's licence refusal and fails, rather than the run hanging.
            var run = Guid.Empty;
            // Waits until this item's pre-processor run reaches Failed, keeping its id in run.
            await WebApp.Until(async () => (run = await read(r => r.PreProcessors.Where(p => p.Item.Id == item && p.Status == PreProcessorStatus.Failed).Select(p => p.Id).FirstOrDefaultAsync())) != Guid.Empty,
                "The OCR stage never failed");
            await using (var scope = RunUsers.AdminScope(app))
            {
                // The run's log comes back as a stream and is decoded as UTF-8 to find the licence
                // refusal.
                using var log = await scope.Resolve<IMediator>().Send(new ViewPreProcessorLogRequest(run));
                Assert.Contains("licence", System.Text.Encoding.UTF8.GetString(log.Stream.ToArray()));
                await scope.Resolve<IMediator>().Send(new CancelPreProcessorRequest(run));
            }
            // Cancelling is handled asynchronously, so the read model is polled until the run
            // shows Cancelled.
            await WebApp.Until(async () => await read(r => r.PreProcessors.AnyAsync(p => p.Id == run && p.Status == PreProcessorStatus.Cancelled)), "The cancel was not handled");
            await using (var scope = RunUsers.AdminScope(app))
            {
                // The status is asked for with Guid.Empty and the item id; both the processor and
                // its single stage must report Cancelled.
                var status = await scope.Resolve<IMediator>().Send(new GetItemStatus(Guid.Empty, item));
                Assert.Equal((ItemProcessorStatus.Cancelled, ItemProcessorStageStatus.Cancelled), (status.Processor.Status, status.Processor.Stages.Single().Status));
                // Skipping the cancelled run sends the item on, which shows as Enqueued in the
                // read model.
                await scope.Resolve<IMediator>().Send(new SkipPreProcessorRequest(run));
            }
            await WebApp.Until(async () => await read(r => r.Items.AnyAsync(i => i.Id == item && i.Status == ReadStatus.Enqueued)), "The skipped item never reached its queue");
        }

        // Claimed by the administrator; a second user's claim sent right after is refused.
        var invoice = items["invoice-42.pdf"];
        await using (var scope = RunUsers.AdminScope(app))
        {
            // The first claim, by the scope's current user, must not be reported as already
            // claimed; the second principal, built with a name id and the administrator role, must
            // get AlreadyClaimed.
            Assert.False((await scope.Resolve<IMediator>().Send(new ClaimItemRequest(invoice, scope.Resolve<IHttpContextAccessor>().HttpContext!.User))).AlreadyClaimed);
            var bob = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "bob"), new Claim(ClaimTypes.Role, Administrator) }, "test"));
            Assert.True((await scope.Resolve<IMediator>().Send(new ClaimItemRequest(invoice, bob))).AlreadyClaimed);
        }

        // Indexed from the item view's posted fields: the approve action routes it, the export action exports and indexes it.
        var approveRun = await process(invoice, approve.Id);
        // Routing is confirmed only when the item is Enqueued in the Approved queue found earlier.
        await WebApp.Until(async () => await read(r => r.Items.AnyAsync(i => i.Id == invoice && i.Status == ReadStatus.Enqueued && i.QueueId == approvedQueue)), "The item was never routed");
        await using (var scope = root.BeginLifetimeScope())
        {
            // The run's aggregate is read without tracking from the domain event repository, and
            // its payload metadata holds the posted field values as SingleMetadataItem entries.
            var payload = scope.Resolve<IRepository<IDomainEvent>>().GetNoTracking<ProcessorV2>(approveRun).Payload.Metadata.OfType<SingleMetadataItem>().ToList();
            Assert.Equal("INV-42", payload.Single(m => m.Id == "InvoiceNumber").Value);
            // The date keeps the posted text as its value and carries the field's display name as
            // its Name.
            Assert.Equal(("14/12/2026", "Invoice date"), payload.Where(m => m.Id == "InvoiceDate").Select(m => (m.Value, m.Name)).Single());
        }
        await process(invoice, exportAction.Id);
        await WebApp.Until(async () => await read(r => r.Items.AnyAsync(i => i.Id == invoice && i.Status == ReadStatus.Indexed)), "The item was never indexed");
        // The exported PDF is expected under the folder the template rendered from the posted
        // InvoiceNumber.
        using (var exported = UglyToad.PdfPig.PdfDocument.Open(File.ReadAllBytes(Directory.GetFiles(Path.Combine(export, "INV-42"), "*.pdf").Single())))
            Assert.Contains("INV-42", exported.GetPage(1).Text);

        // The other item's action mails a server that never answers: in flight, the search finds it and its run is cancelled.
        var held = items["hold-43.pdf"];
        // Port 0 lets the OS pick a free port; the listener is started but never accepts or
        // replies, so an SMTP client connecting to it waits for a greeting.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        var notifications = root.Resolve<SettingsManager>().Cached.NotificationSettings;
        // The current SMTP values are kept so the finally block can put them back for later tests
        // sharing the app.
        var (host, port, from, security) = (notifications.SmtpHostName, notifications.SmtpPort, notifications.SmtpFromAdddress, notifications.SmtpSecurity);
        (notifications.SmtpHostName, notifications.SmtpPort, notifications.SmtpFromAdddress, notifications.SmtpSecurity) =
            ("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port.ToString(), "noreply@example.test", SmtpSecurity.None);
        try
        {
            var holdRun = await process(held, hold.Id);
            // A Running stage proves the mail stage has started and is stuck rather than finished.
            await WebApp.Until(async () => await read(r => r.ProcessorsV2.AnyAsync(p => p.Id == holdRun && p.Stages.Any(s => s.Status == PriraTor.WebApps.Indexing.Domain.ProcessorV2.StageStatus.Running))),
                "The mail stage never started");
            await using (var scope = RunUsers.AdminScope(app))
            {
                // An ActionContext built from the current HttpContext with empty route data is set
                // on the root accessor before searching.
                root.Resolve<IActionContextAccessor>().ActionContext = new ActionContext(root.Resolve<IHttpContextAccessor>().HttpContext!, new RouteData(), new ActionDescriptor());
                // The search covers only this page and files whose name matches "hold"; exactly
                // one page, one queue and one item must come back, and it must be the held item.
                var found = await scope.Resolve<IMediator>().Send(new ExecuteSearch(new ExecuteSearchRequest
                    { Subjects = new[] { new ExecuteSubject { Id = page.Id } }, Constraints = new[] { new ExecuteConstraint { Type = "file", Id = "name", Value = "hold" } } }));
                Assert.Equal(held, found.Pages.Single().Queues.Single().Items.Single().Id);
                await scope.Resolve<IMediator>().Send(new CancelProcessorRequest(holdRun));
            }
            // The cancel is handled asynchronously, so the run is polled until one of its stages
            // shows Cancelled.
            await WebApp.Until(async () => await read(r => r.ProcessorsV2.AnyAsync(p => p.Id == holdRun && p.Stages.Any(s => s.Status == PriraTor.WebApps.Indexing.Domain.ProcessorV2.StageStatus.Cancelled))),
                "The run's stage was never cancelled");
        }
        finally
        {
            // Runs whether or not the assertions pass, so the port is freed and the shared
            // settings are restored.
            silent.Stop();
            (notifications.SmtpHostName, notifications.SmtpPort, notifications.SmtpFromAdddress, notifications.SmtpSecurity) = (host, port, from, security);
        }
    }

    /// <summary>The item view's index submit: the viewer's choices, the action and the page's fields, as posted.</summary>
    private async Task<Guid> process(Guid item, Guid action)
    {
        await using var scope = RunUsers.AdminScope(app);
        // The viewer posts an empty include list, the action id goes inside the actionPayload
        // JSON, and the two field values are fixed, so every processed run carries the same
        // payload.
        var form = new FormCollection(new Dictionary<string, StringValues>
        {
            ["data.viewer"] = "{\"include\":[]}", ["actionPayload"] = $"{{\"id\":\"{action}\",\"frontend\":[]}}", ["InvoiceNumber"] = "INV-42", ["InvoiceDate"] = "14/12/2026"
        });
        // The returned ProcessorId identifies the run started by this action.
        return (await scope.Resolve<IMediator>().Send(new ProcessItemRequest(item, form))).ProcessorId;
    }

    /// <summary>
    /// Builds a one-page PDF with the text drawn in black 20-point Helvetica at (72, 72), saved to
    /// memory and returned as bytes.
    /// </summary>
    private static byte[] pdf(string text)
    {
        var document = new PdfFixedDocument();
        document.Pages.Add().Graphics.DrawString(text, new PdfStandardFont(PdfStandardFontFace.Helvetica, 20), new PdfBrush(new PdfRgbColor(0, 0, 0)), 72, 72);
        using var stream = new MemoryStream();
        document.Save(stream);
        return stream.ToArray();
    }

    /// <summary>
    /// Resolved from the host's services on every access.
    /// </summary>
    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();

    /// <summary>
    /// Each read opens a fresh lifetime scope and so resolves a fresh IndexingReadContext, so
    /// repeated polls are not served by one long-lived context.
    /// </summary>
    private async Task<T> read<T>(Func<IndexingReadContext, Task<T>> query)
    {
        await using var scope = root.BeginLifetimeScope();
        return await query(scope.Resolve<IndexingReadContext>());
    }
}
