/*
 * Runs one SMTP action stage end to end through `ActionPipeline` against a loopback SMTP server,
 * then checks both the mail that arrives and the item's state afterwards. The test points the
 * notification settings at the server's port and writes a logo file under a temporary site folder.
 * It then registers a hand-built `SmtpProcessorStageV2Executor` in the run's container, so the
 * app's `SmtpService` does the sending. `MailServer` parses every message it gets into `Received`
 * with MimeKit. `SiteFolder` maps "~" paths onto the site folder, and `NoMailLog` drops log
 * records.
 */
using System.Buffers;
using System.Net;
using System.Net.Sockets;
using Autofac;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MimeKit;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Common.Infrastructure.Filesystem;
using PriraTor.WebApps.Common.Infrastructure.Filesystem.Abstractions;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.Processing;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2;
using PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;
using PriraTor.WebApps.Indexing.ReadModel;
using PriraTor.WebApps.Indexing.Services;
using PriraTor.WebApps.Metadata;
using PriraTor.WebApps.Metadata.Values;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Smtp.Logging;
using PriraTor.WebApps.Util.Templates.Email;
using ReadStatus = PriraTor.WebApps.Indexing.ReadModel.Enums.Status;
using SmtpLibrary = global::SmtpServer;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// An action's SMTP stage, run by the scheduler: the message built from the stage's settings (placeholders
/// filled from the key fields) goes through the app's SMTP service to a server on 127.0.0.1 with the item's
/// document attached; the stage, not set to index, hands the item back to its queue.
/// </summary>
public class SmtpStageTests
{
    [Fact]
    public async Task An_smtp_stage_mails_the_document_and_the_run_goes_on_without_indexing()
    {
        // Started first and disposed last through await using, so the server listens before the
        // stage sends and stops only after the assertions.
        await using var server = await MailServer.Start();
        var smtp = new SmtpActionStage
        {
            Name = "Mail", Alias = "mail", To = "bob@example.test", From = "indexing@example.test", FromName = "Indexing",
            Subject = "Invoice {{ fields[\"InvoiceNumber\"] }}", Body = "Please approve", IncludeAttachments = true, IncludeMetadata = false,
            Selection = new OutputSelection(), Naming = new UploadNamingSettings()
        };
        using var pipeline = new ActionPipeline(smtp);
        var site = Path.Combine(pipeline.Store.Folder, "site");
        Directory.CreateDirectory(Path.Combine(site, "App_Data", "Customisation"));
        // The file lands at ~/App_Data/Customisation/logo.png once `SiteFolder` maps "~" to the
        // site root.
        File.WriteAllBytes(Path.Combine(site, "App_Data", "Customisation", "logo.png"), new byte[] { 137, 80, 78, 71 });
        // The cached settings object is edited in place, and this same object is handed to the
        // executor, so the host and port set here are what the send uses.
        var settings = pipeline.Settings.Cached;
        settings.NotificationSettings.SmtpHostName = "127.0.0.1";
        // The port is the one `MailServer` picked as free before it started listening.
        settings.NotificationSettings.SmtpPort = server.Port.ToString();
        settings.NotificationSettings.SmtpFromAdddress = "noreply@example.test";
        settings.NotificationSettings.SmtpSecurity = SmtpSecurity.None;
        var queue = await pipeline.Queue("Invoices");
        var (item, _) = await pipeline.Enqueue(queue, "invoice.pdf", new byte[] { 37, 80, 68, 70 });

        // The registration supplies the executor for SMTP stages. The lambda runs when the
        // container resolves it, building a new file system and read context each time.
        var run = await pipeline.Run(item, (builder, services) => builder.Register(c =>
            {
                var fileSystem = new ResolvingFilesystem(new SiteFolder(site));
                var read = pipeline.ReadContext();
                return new SmtpProcessorStageV2Executor(pipeline.Profiles, new ActionLocator(pipeline.Pages),
                    new FileStorageService(services.GetRequiredService<IFileStorageRepository>()), settings,
                    new OutputFileGenerator(new XmlIndexingMetadataOutputStrategy(new XmlBundleMetadataStrategy(), pipeline.Profiles, read, new CsvBundleMetadataStrategy()),
                        fileSystem, pipeline.Profiles, new ActionLocator(pipeline.Pages)),
                    fileSystem, pipeline.Pages, read,
                    new SmtpService(pipeline.Settings, new LegacyEncryptionHelper(fileSystem), new NoMailLog()), settings,
                    c.Resolve<ILogger<SmtpProcessorStageV2Executor>>(), new EmailTemplateService(fileSystem));
            }).As<IStageExecutor<SmtpProcessorStage>>(),
            new MetadataCollection(new List<IMetaDataItem> { new SingleMetadataItem("InvoiceNumber", "INV-7") }));

        // The run succeeds with exactly one stage, and that stage did not index the item.
        Assert.Equal(PriraTor.WebApps.Indexing.Domain.ProcessorV2.Status.Successful, run.Status);
        Assert.False(Assert.Single(run.Stages).Indexed);
        var mail = Assert.Single(server.Received);
        Assert.Equal("Invoice INV-7", mail.Subject);
        Assert.Equal("bob@example.test", mail.To.Mailboxes.Single().Address);
        Assert.Equal("indexing@example.test", mail.From.Mailboxes.Single().Address);
        Assert.Contains("Please approve", mail.HtmlBody);
        // The attachment is decoded from its transfer encoding and must equal the bytes that were
        // enqueued.
        var attachment = (MimePart)Assert.Single(mail.Attachments);
        using var content = new MemoryStream();
        attachment.Content.DecodeTo(content);
        Assert.Equal(new byte[] { 37, 80, 68, 70 }, content.ToArray());
        var dto = pipeline.ReadContext().Items.AsNoTracking().Single(i => i.Id == item);
        // The item is still Enqueued, and in the queue it started in.
        Assert.Equal((ReadStatus.Enqueued, queue), (dto.Status, dto.QueueId));
    }

    /// <summary>The site folder "~" stands for, as the web host resolves it.</summary>
    private sealed class SiteFolder(string root) : IPathResolverHelper
    {
        /// <summary>
        /// Paths starting with ~ are joined to the root after leading ~, / and \ are stripped, so
        /// "~/App_Data/x" becomes root/App_Data/x; any other path passes through unchanged.
        /// </summary>
        public string Resolve(string path) => path.StartsWith('~') ? Path.Combine(root, path.TrimStart('~', '/', '\\')) : path;
    }

    /// <summary>The administrator's e-mail log, kept by no test.</summary>
    private sealed class NoMailLog : ISmtpLoggingService
    {
        public Task AddEmailLogRecord(MimeMessage message, string response, bool success, string source = null, string sourceId = null) => Task.CompletedTask;
    }

    /// <summary>An SMTP server on 127.0.0.1 that keeps what it receives.</summary>
    private sealed class MailServer : SmtpLibrary.Storage.MessageStore, IAsyncDisposable
    {
        /// <summary>
        /// Cancelled on dispose to stop the running server; `_running` is the task that dispose
        /// then awaits.
        /// </summary>
        private readonly CancellationTokenSource _stop = new();
        private Task _running;

        /// <summary>
        /// Chosen once, when the instance is built and before `Start` configures the endpoint with
        /// it.
        /// </summary>
        public int Port { get; } = FreePort();

        public List<MimeMessage> Received { get; } = new();

        /// <summary>
        /// Registers this instance as the server's message store, so every message reaches
        /// `SaveAsync`. `StartAsync` is kept as a task rather than awaited, because it completes
        /// only when the server stops.
        /// </summary>
        public static async Task<MailServer> Start()
        {
            var server = new MailServer();
            var options = new SmtpLibrary.SmtpServerOptionsBuilder().ServerName("capture").Endpoint(b => b.Endpoint(new IPEndPoint(IPAddress.Loopback, server.Port))).Build();
            var services = new SmtpLibrary.ComponentModel.ServiceProvider();
            services.Add(server);
            server._running = new SmtpLibrary.SmtpServer(options, services).StartAsync(server._stop.Token);
            await Task.Yield();
            return server;
        }

        private static int FreePort()
        {
            // Binding port 0 makes the OS choose a free port, and the listener is stopped at once
            // so the SMTP server can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public override Task<SmtpLibrary.Protocol.SmtpResponse> SaveAsync(SmtpLibrary.ISessionContext context, SmtpLibrary.IMessageTransaction transaction,
            ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
        {
            // The lock guards the list against sessions saving on other threads. Each raw buffer
            // is parsed into a `MimeMessage`, and the server replies Ok.
            lock (Received)
                Received.Add(MimeMessage.Load(new MemoryStream(buffer.ToArray())));
            return Task.FromResult(SmtpLibrary.Protocol.SmtpResponse.Ok);
        }

        public async ValueTask DisposeAsync()
        {
            // Cancels, then waits for the server task to end. The OperationCanceledException that
            // the stop surfaces is expected and swallowed.
            _stop.Cancel();
            try { await _running; } catch (OperationCanceledException) { }
        }
    }
}
