/*
 * Runs the jobs that the app's Quartz scheduler sets up at start-up against the started app's
 * container, its SQLite stores and its SMTP listener. Most tests build an indexing page with
 * createPage, store a file or item through the app's own importer and mediator, then either let a
 * job fire on its own schedule or fire it with TriggerJob. They then poll the read model or the
 * file system through WebApp.Until until the job's effect appears. The helpers share the root
 * container's lifetime scope. createPage also sets the shared HttpContext accessor's user to the
 * run's administrator, so later resolutions see that user.
 */
using System.Reflection;
using System.Security.Claims;
using Autofac;
using MailKit.Net.Smtp;
using MediatR;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using MimeKit;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.Administration.Infrastructure.Services;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Authentication;
using PriraTor.WebApps.Common.Domain;
using PriraTor.WebApps.Common.Infrastructure.EventStore;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.FileManagement.Infrastructure.EF;
using PriraTor.WebApps.Indexing.Commands;
using PriraTor.WebApps.Indexing.Domain.Commands.Item;
using PriraTor.WebApps.Indexing.Domain.Commands.Queue;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using Quartz;
using Quartz.Impl;
using Quartz.Spi;
using PriraTor.WebApps.Search;
using PriraTor.WebApps.Web.Scheduler.Jobs;
using WebApps.Admin.Tests.Shared;

namespace WebApps.Web.Tests;

/// <summary>
/// The jobs the app's scheduler puts on at its start and the work they do in the started app: imports, the SMTP
/// processor with a rule's indexing action, notification dispatch and the files clean-up on SQLite.
/// </summary>
[Collection("Web app")]
public class ScheduledJobsTests(WebApp app)
{
    /// <summary>
    /// Checks that each of the thirteen listed job keys has at least one trigger, and that the
    /// container can build its job type in a fresh scope.
    /// </summary>
    [Fact]
    public async Task The_scheduler_puts_on_the_jobs_that_work_in_this_host()
    {
        var scheduler = app.Host.Services.GetRequiredService<IScheduler>();
        foreach (var job in new[] { "indexingImport", "smtpProcessor", "indexingDigest", "indexingIntraySummary", "formSavedCleanup",
                     "formApprovedCleaner", "formSubmissionCleaner", "formSessionCleaner", "indexingFilesCleanup", "indexingNotification", "claimKeepAlive", "metadataCopy", "indexingReadFilesUpdater" })
        {
            // The job name is the failure message, so a failing run names the job that has no
            // trigger.
            Assert.True((await scheduler.GetTriggersOfJob(new JobKey(job))).Count > 0, job);
            // Each job is made by the container, as the scheduler makes it for each run.
            await using var scope = root.BeginLifetimeScope();
            // GetJobDetail yields the registered job type, and Resolve throws if any dependency of
            // that job cannot be built.
            Assert.NotNull(scope.Resolve((await scheduler.GetJobDetail(new JobKey(job)))!.JobType));
        }
    }

    [Fact]
    public async Task A_file_dropped_in_a_watched_import_folder_is_imported_by_the_scheduler_on_its_own()
    {
        var watched = Path.Combine(app.Folder, "watched");
        // The import's FrequencyMinutes is 1, and no TriggerJob is used, so the scheduler must run
        // the import by itself.
        var typeId = await createPage("import-invoices", new SharedQueue { Id = Guid.NewGuid(), Name = "Inbox", Default = true },
            page => page.Imports = new ImportConfiguration[] { new FileSystemImportConfiguration { Name = "Watched", ImportDirectory = watched, FrequencyMinutes = 1 } });
        // The file is placed in a subfolder named after the queue, "Inbox", inside the watched
        // import directory.
        var dropped = Path.Combine(watched, "Inbox", "dropped.pdf");
        Directory.CreateDirectory(Path.GetDirectoryName(dropped)!);
        await File.WriteAllBytesAsync(dropped, "%PDF-1.4 dropped"u8.ToArray());
        // The file's last access time is set one minute in the past.
        File.SetLastAccessTimeUtc(dropped, DateTime.UtcNow.AddMinutes(-1));

        // The poll checks the read model for an item with the dropped file's name in the page's
        // queue type.
        await WebApp.Until(() => itemIn(typeId, "dropped.pdf"), "The dropped file was never imported", 1000);
        // The import removes the source file once it has taken it in.
        Assert.False(File.Exists(dropped));
    }

    [Fact]
    public async Task A_received_mails_indexing_rule_creates_an_item()
    {
        var typeId = await createPage("mail-invoices", new SharedQueue { Id = Guid.NewGuid(), Name = "Mail", Default = true });
        // The cached settings are changed in memory without a Save, and the SMTP processor reads
        // this cached object.
        var settings = root.Resolve<SettingsManager>().Cached;
        settings.SMTPSettings.Enabled = true;
        // The rule matches any subject containing "mailed invoice". Its action indexes the mail's
        // attachments into the page's queue type, which is identified by the type id that
        // createPage returned.
        settings.SMTPRules.Add(new SmtpRule { Id = Guid.NewGuid(), Name = "to indexing",
            Conditions = { new SmtpCondition { Property = SmtpConditionProperty.Subject, Constraint = SmtpConditionConstraint.Contains, Value = "mailed invoice" } },
            Action = new SmtpIndexingAction { PageId = "mail-invoices", QueueTypeId = typeId.ToString(), FileSelection = SmtpAttachmentFileSelection.Attachments } });

        var body = new BodyBuilder { TextBody = "Attached" };
        body.Attachments.Add("mailed.pdf", "%PDF-1.4 mailed"u8.ToArray());
        using (var client = new SmtpClient())
        {
            // Connects without TLS to the app's own SMTP listener on the port from its settings.
            await client.ConnectAsync("127.0.0.1", settings.SMTPSettings.Port, MailKit.Security.SecureSocketOptions.None);
            await client.SendAsync(new MimeMessage(new[] { MailboxAddress.Parse("sender@example.com") }, new[] { MailboxAddress.Parse("inbox@example.com") },
                "Your mailed invoice", body.ToMessageBody()));
            await client.DisconnectAsync(true);
        }
        // The processor job is fired now instead of waiting for its next scheduled time.
        await app.Host.Services.GetRequiredService<IScheduler>().TriggerJob(new JobKey("smtpProcessor"));

        await WebApp.Until(() => itemIn(typeId, "mailed.pdf"), "The mail's rule never created an item");
    }

    [Fact]
    public async Task A_queued_notification_reaches_an_smtp_listener()
    {
        // A local SMTP capture is started; its port replaces the notification settings' server, so
        // outgoing mail comes back to the test.
        await using var listener = await SmtpCapture.Start();
        var notifications = root.Resolve<SettingsManager>().Cached.NotificationSettings;
        (notifications.SmtpHostName, notifications.SmtpPort, notifications.SmtpFromAdddress) = ("127.0.0.1", listener.Port.ToString(), "webapps@example.com");
        // A personal queue with added-item notification enabled; notifications go to the address
        // the queue is opened for.
        var typeId = await createPage("notify-invoices", new PersonalQueue { Id = Guid.NewGuid(), Name = "Personal", Default = true }, page => page.EnableAddedNotification = true);

        await using (var scope = root.BeginLifetimeScope())
        {
            var type = scope.Resolve<IPageManagementService>().GetPages().OfType<IIndexingPage>().Single(p => p.Id == "notify-invoices").QueueTypes.Single();
            var queueId = await scope.Resolve<IMediator>().Send(new CreateQueueCommand(new OpenPersonalQueueConfiguration(type, "notify@example.com")));
            var file = await storedFile(scope, "notified.pdf");
            await scope.Resolve<IMediator>().Send(new CreateItemCommand(null, queueId, file.Id, file.Subject.Name, file.Subject.Length));
        }
        // The notification job is fired only after the item is Enqueued in the read model, so
        // there is a new item to report.
        await WebApp.Until(() => itemIn(typeId, "notified.pdf", PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued), "The item never reached its queue");
        await app.Host.Services.GetRequiredService<IScheduler>().TriggerJob(new JobKey("indexingNotification"));

        await WebApp.Until(() => Task.FromResult(listener.Received.ToArray().Any(m => m.To.Mailboxes.Any(a => a.Address == "notify@example.com"))),
            "The notification never reached the listener");
        // The default template (shipped with the host) with its placeholders filled, and the default logo it shows.
        var mail = listener.Received.ToArray().Single(m => m.To.Mailboxes.Any(a => a.Address == "notify@example.com"));
        // The subject combines the page id, the queue name and the count of new items, which is 1
        // here.
        Assert.Equal("Queue: notify-invoices - Personal contains 1 new items", mail.Subject);
        Assert.Contains("<p>1 new item(s) are waiting in the queue.</p>", mail.HtmlBody);
        // The logo is embedded in the HTML through a content id ("cid:"), and a body part carries
        // that same id.
        Assert.Contains("src=\"cid:LogoImage\"", mail.HtmlBody);
        Assert.Contains(mail.BodyParts, p => p.ContentId == "LogoImage");
    }

    [Fact]
    public async Task The_files_clean_up_deletes_a_file_marked_for_deletion_past_the_recycling_days_on_sqlite()
    {
        Guid fileId;
        await using (var scope = root.BeginLifetimeScope())
        {
            fileId = (await storedFile(scope, "recycled.pdf")).Id;
            var files = scope.Resolve<FileStorageContext>();
            (await files.Files.SingleAsync(f => f.Id == fileId)).MarkedForDeletion = DateTimeOffset.Now.AddDays(-40);
            await files.SaveChangesAsync();
        }
        await app.Host.Services.GetRequiredService<IScheduler>().TriggerJob(new JobKey("indexingFilesCleanup"));

        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            return await scope.Resolve<FileStorageContext>().Files.AnyAsync(f => f.Id == fileId && f.Deleted);
        }, "The marked file was never deleted");
    }

    [Fact]
    public async Task An_items_metadata_is_copied_to_the_read_model_on_its_own()
    {
        // The item carries one metadata value, "invoiceNumber" = "42", which the metadata copy job
        // must write to the read model without being triggered.
        var itemId = await enqueuedItem("metadata-invoices", new SingleMetadataItem("invoiceNumber", "42"));

        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            return await scope.Resolve<IndexingReadContext>().MetadataValues.AnyAsync(m => m.ItemId == itemId && m.FieldKey == "invoiceNumber" && m.FieldValue == "42");
        }, "The item's metadata was never copied");
    }

    [Fact]
    public async Task An_items_uncached_file_details_are_read_again_on_their_own()
    {
        var itemId = await enqueuedItem("cached-invoices");
        // Clearing Cached and setting Size to 0 in the read model makes the file look unread, so
        // the updater job reads its details again.
        await using (var scope = root.BeginLifetimeScope())
            await scope.Resolve<IndexingReadContext>().Database.ExecuteSqlInterpolatedAsync($"UPDATE Files SET Cached = NULL, Size = 0 WHERE ItemId = {itemId}");

        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            // storedFile writes "%PDF-1.4 stored": 8 characters, a space and 6 more, which makes
            // 15 bytes. That is the size that must come back.
            return await scope.Resolve<IndexingReadContext>().Items.AnyAsync(i => i.Id == itemId && i.File.Cached != null && i.File.Size == 15);
        }, "The file details were never read again");
    }

    [Fact]
    public async Task A_claim_whose_heartbeats_stopped_is_released_and_one_with_heartbeats_is_kept()
    {
        var itemId = await enqueuedItem("claimed-invoices");
        var keptId = await enqueuedItem("kept-invoices");
        foreach (var id in new[] { itemId, keptId })
        {
            await using var scope = root.BeginLifetimeScope();
            // The claim is made through the mediator, and the poll waits until the read model
            // shows it as claimed.
            Assert.True(await scope.Resolve<IMediator>().Send(new ClaimItemCommand(id, "someone")));
            await WebApp.Until(async () => await scope.Resolve<IndexingReadContext>().Items.AnyAsync(i => i.Id == id && i.Claimed != null), "The claim never reached the read model");
            // Both claims' timestamps are moved back to 2000, so without a later heartbeat each
            // claim looks stale.
            await scope.Resolve<IndexingReadContext>().Database.ExecuteSqlInterpolatedAsync($"UPDATE Claims SET Timestamp = '2000-01-01 00:00:00+00:00' WHERE ItemId = {id}");
        }
        // The item page's heartbeat, through the keep-alive its request handler is given.
        await using (var scope = root.BeginLifetimeScope())
            await scope.Resolve<ClaimKeepAlive>().Heartbeat(keptId, "someone");
        await app.Host.Services.GetRequiredService<IScheduler>().TriggerJob(new JobKey("claimKeepAlive"));

        await WebApp.Until(async () =>
        {
            await using var scope = root.BeginLifetimeScope();
            return await scope.Resolve<IndexingReadContext>().Items.AnyAsync(i => i.Id == itemId && i.Claimed == null);
        }, "The stale claim was never released");
        await using (var scope = root.BeginLifetimeScope())
            Assert.True(await scope.Resolve<IndexingReadContext>().Items.AnyAsync(i => i.Id == keptId && i.Claimed != null));
    }

    [Fact]
    public async Task A_form_session_past_its_pages_retention_days_is_removed()
    {
        var settings = root.Resolve<SettingsManager>();
        // SavedFormRetentionDays of 1 lets any session older than a day be removed by the cleaner.
        settings.Cached.AppPages.Add(new DFAPage { Id = "session-claims", Name = "Claims", Enabled = true, SavedFormRetentionDays = 1 });
        await settings.Save();
        Guid session;
        await using (var scope = root.BeginLifetimeScope())
            session = await scope.Resolve<PriraTor.WebApps.Forms.Sessions.ISessionService>().CreateNew("session-claims", CancellationToken.None);
        // The session's info.xml is the only file of that name whose path contains the session's
        // id.
        var info = Directory.GetFiles(app.Folder, "info.xml", SearchOption.AllDirectories).Single(f => f.Contains(session.ToString()));
        // Every timestamp in the file (four-digit year, month, day, 'T' and the rest up to the
        // next '<') is rewritten to 2000-01-01, which makes the session far older than the
        // retention.
        await File.WriteAllTextAsync(info, System.Text.RegularExpressions.Regex.Replace(await File.ReadAllTextAsync(info), @"\d{4}-\d\d-\d\dT[^<]+", "2000-01-01T00:00:00Z"));
        await app.Host.Services.GetRequiredService<IScheduler>().TriggerJob(new JobKey("formSessionCleaner"));

        // The session counts as removed once its info.xml no longer exists.
        await WebApp.Until(() => Task.FromResult(!File.Exists(info)), "The old session was never removed");
    }

    [Fact]
    public async Task An_item_stored_while_no_listener_heard_it_reaches_its_queue_through_the_streamer_jobs()
    {
        var typeId = await createPage("unheard-invoices", new SharedQueue { Id = Guid.NewGuid(), Name = "Inbox", Default = true });
        await using var scope = root.BeginLifetimeScope();
        var file = await storedFile(scope, "unheard.pdf");
        // Stored straight in the event store, as an event whose listeners missed it: the bus carries nothing.
        var storage = scope.Resolve<IEventStorage<IDomainEvent>>();
        // The item's creation event is written in a transaction and committed. Nothing is
        // published, so only the jobs that stream the stored events can bring it to the read
        // model.
        storage.BeginTransaction();
        storage.Save(PriraTor.WebApps.Indexing.Domain.Item.Item.Create(await queueOf(scope, typeId), file.Id, "admin", "unheard.pdf", file.Subject.Length));
        await storage.Commit(CancellationToken.None);

        await WebApp.Until(() => itemIn(typeId, "unheard.pdf", PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued), "The unheard item never reached its queue");
    }

    [Fact]
    public async Task A_search_index_job_whose_first_full_index_fails_runs_the_full_index_again_on_its_next_run()
    {
        // The app's own search index job is held while this one takes the first-run flag that all its runs share.
        var scheduler = app.Host.Services.GetRequiredService<IScheduler>();
        // The key of the app's own search index job.
        var appJob = new JobKey("searchServiceIndex");
        // The job is paused, and the test then waits for any run in progress to end, because this
        // test resets a static first-run flag that every run of that job type shares.
        await scheduler.PauseJob(appJob);
        try
        {
            await WebApp.Until(async () => !(await scheduler.GetCurrentlyExecutingJobs()).Any(j => j.JobDetail.Key.Equals(appJob)), "The app's search index job never ended");
            // Reflection sets the private static isFirstRun to true, so the next run must try a
            // full index.
            typeof(SearchServiceIndexJob).GetField("isFirstRun", BindingFlags.NonPublic | BindingFlags.Static)!.SetValue(null, true);
            // The read model can't be reached on the first run, as a search backend briefly away at the start.
            var search = new SearchService(new UnreachableOnceScopeFactory(app.Host.Services.GetRequiredService<IServiceScopeFactory>()));
            var job = new SearchServiceIndexJob(search, NullLogger<SearchServiceIndexJob>.Instance);
            var detail = JobBuilder.Create<SearchServiceIndexJob>().WithIdentity("searchServiceIndexRetry").Build();
            var trigger = (IOperableTrigger)TriggerBuilder.Create().WithIdentity("searchServiceIndexRetry").ForJob(detail).StartNow().Build();
            // Each run gets a fresh execution context for the same job instance, built from a
            // fired-trigger bundle.
            IJobExecutionContext run() => new JobExecutionContextImpl(scheduler, new TriggerFiredBundle(detail, trigger, null, false, DateTimeOffset.UtcNow, null, null, null), job);

            // The first run fails on the refused scope, records no full index, and leaves the
            // first-run flag set, so the second run indexes fully.
            await Assert.ThrowsAsync<InvalidOperationException>(() => job.Execute(run()));
            Assert.Null((await search.GetStatus()).LastFullIndex);
            await job.Execute(run());
            Assert.NotNull((await search.GetStatus()).LastFullIndex);
        }
        finally
        {
            // The app's job is resumed even if an assertion fails, so later tests see it scheduled
            // again.
            await scheduler.ResumeJob(appJob);
        }
    }

    /// <summary>
    /// A scope factory that refuses only its first call: that call sets _refused and throws
    /// InvalidOperationException, and every later call is delegated to the inner factory.
    /// </summary>
    private sealed class UnreachableOnceScopeFactory(IServiceScopeFactory inner) : IServiceScopeFactory
    {
        private bool _refused;

        public IServiceScope CreateScope()
        {
            if (_refused)
                return inner.CreateScope();
            _refused = true;
            throw new InvalidOperationException("The read model can't be reached");
        }
    }

    /// <summary>
    /// The root Autofac scope, read again on each use from the host's services.
    /// </summary>
    private ILifetimeScope root => app.Host.Services.GetRequiredService<ILifetimeScope>();

    /// <summary>
    /// Creates an enabled indexing page with one queue and fresh ids for its built-in actions, then
    /// has the queues created. It returns the queue's id, which the read model holds as the queue's
    /// TypeId.
    /// </summary>
    private async Task<Guid> createPage(string id, QueueBase queue, Action<RIAPage>? configure = null)
    {
        await RunUsers.Ensure(app, "admin", RunUsers.AdminPassword);
        Assert.True(root.Resolve<IAuthenticationService>().TryValidateUser("admin", RunUsers.AdminPassword, out var principal));
        // The administrator's validated principal becomes the request user of the shared accessor,
        // as in RunUsers.AdminScope, before the page services are resolved.
        root.Resolve<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = (ClaimsPrincipal)principal };
        var page = new RIAPage
        {
            Id = id, Name = id, Enabled = true, Queues = { queue }, Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>(),
            DeleteId = Guid.NewGuid(), DownloadId = Guid.NewGuid(), ExceptionId = Guid.NewGuid(), RouteId = Guid.NewGuid(), SaveId = Guid.NewGuid(), SubmitId = Guid.NewGuid()
        };
        // configure may add imports or notification flags before the page is stored.
        configure?.Invoke(page);
        await using var scope = root.BeginLifetimeScope();
        scope.Resolve<IPageService>().CreatePage(page);
        // Page creation alone does not create the queues, so this call makes them.
        await scope.Resolve<IQueueCreator>().EnsureQueuesCreatedForPage(id);
        return queue.Id;
    }

    /// <summary>
    /// Builds a page with a shared "Inbox", stores "item.pdf" with the given metadata, and creates
    /// an item in that queue. It waits until the item is Enqueued in the read model and returns the
    /// item's id.
    /// </summary>
    private async Task<Guid> enqueuedItem(string pageId, params IMetaDataItem[] metadata)
    {
        var typeId = await createPage(pageId, new SharedQueue { Id = Guid.NewGuid(), Name = "Inbox", Default = true });
        await using var scope = root.BeginLifetimeScope();
        var queueId = await queueOf(scope, typeId);
        var file = await storedFile(scope, "item.pdf", new MetadataCollection(metadata));
        var itemId = await scope.Resolve<IMediator>().Send(new CreateItemCommand(null, queueId, file.Id, file.Subject.Name, file.Subject.Length));
        await WebApp.Until(() => itemIn(typeId, "item.pdf", PriraTor.WebApps.Indexing.ReadModel.Enums.Status.Enqueued), "The item never reached its queue");
        return itemId;
    }

    private static async Task<Guid> queueOf(ILifetimeScope scope, Guid typeId)
    {
        var queueId = Guid.Empty;
        // The assignment inside the lambda keeps the last id found. FirstOrDefaultAsync yields
        // Guid.Empty while no queue of that type exists, so the poll goes on until one appears.
        await WebApp.Until(async () => (queueId = await scope.Resolve<IndexingReadContext>().Queues.Where(q => q.TypeId == typeId).Select(q => q.Id).FirstOrDefaultAsync()) != Guid.Empty,
            "The page's queue never reached the read model");
        return queueId;
    }

    private static async Task<IFile> storedFile(ILifetimeScope scope, string name, IMetadataCollection? metadata = null)
    {
        // Each file is written to its own new temp folder, so files of the same name never
        // collide.
        var path = Path.Combine(Directory.CreateTempSubdirectory("scheduled-").FullName, name);
        await File.WriteAllBytesAsync(path, "%PDF-1.4 stored"u8.ToArray());
        // The importer comes from the container's factory with a default configuration, and the
        // stored file's id, name and length are what the item commands use.
        return await scope.Resolve<DefaultFileImporter.Create>()(new DefaultFileImporterConfiguration())
            .Import(new[] { new System.IO.Abstractions.FileSystem().FileInfo.FromFileName(path) }, metadata);
    }

    /// <summary>
    /// Reads without tracking, so each poll sees the current rows. A null status matches any
    /// status.
    /// </summary>
    private async Task<bool> itemIn(Guid typeId, string name, PriraTor.WebApps.Indexing.ReadModel.Enums.Status? status = null)
    {
        await using var scope = root.BeginLifetimeScope();
        return await scope.Resolve<IndexingReadContext>().Items.AsNoTracking()
            .AnyAsync(i => i.Queue.TypeId == typeId && i.File.Name == name && (status == null || i.Status == status));
    }
}
