/*
 * Starts a local HTTP listener on a free port, which answers one path with a named text download
 * and every other path with 404. It stores a file whose Links field holds one good link and one
 * missing link, separated by a semicolon, and runs the download-link executor on a page stage that
 * takes its links from that field through a placeholder. The listener serves from a background
 * task until it is stopped. The test stops it and awaits that task before reading the stored file,
 * so no request is still in flight during the assertions.
 */
using System.Net;
using System.Net.Sockets;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PreProcessingStage = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.PreProcessingStage;
using PriraTor.WebApps.Administration.Infrastructure.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.FileManagement;
using PriraTor.WebApps.Indexing.Processing.PreProcessing;
using PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors;
using PriraTor.WebApps.Metadata.Values;

namespace WebApps.Indexing.Tests.Indexing;

/// <summary>
/// The download-link pre-processing stage: the links its placeholder gives are fetched (here from a listener on
/// 127.0.0.1) and each download is stored as an attachment of the item's file under the name the server gives;
/// a link that cannot be fetched is listed in the configured metadata field.
/// </summary>
public class DownloadLinkStageTests : IDisposable
{
    private readonly IndexingStore _store = new();

    public void Dispose() => _store.Dispose();

    [Fact]
    public async Task Linked_documents_are_attached_and_a_failed_link_is_recorded()
    {
        var port = freePort();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        // Serves requests one at a time for as long as the listener is listening.
        var serving = Task.Run(async () =>
        {
            while (server.IsListening)
            {
                HttpListenerContext request;
                // GetContextAsync throws once the listener is stopped, which ends the loop and
                // completes the task.
                try { request = await server.GetContextAsync(); }
                catch (Exception) { return; }
                if (request.Request.Url!.AbsolutePath == "/docs/1")
                {
                    // The test expects the attachment to be stored under this Content-Disposition
                    // file name, not a name taken from the URL.
                    request.Response.AddHeader("Content-Disposition", "attachment; filename=\"receipt.txt\"");
                    var body = "Receipt R-17"u8.ToArray();
                    await request.Response.OutputStream.WriteAsync(body);
                }
                else
                {
                    // Every other path, including /docs/2, gets 404, which makes that link fail.
                    request.Response.StatusCode = 404;
                }
                // Closing the response sends it to the client; without this the client would keep
                // waiting.
                request.Response.Close();
            }
        });
        var good = $"http://127.0.0.1:{port}/docs/1";
        var gone = $"http://127.0.0.1:{port}/docs/2";
        var file = await _store.StoreFile("mail.pdf", TestPdf.WithLines(("See links", 700)));
        using (var scope = _store.Services.CreateScope())
        {
            var files = scope.ServiceProvider.GetRequiredService<IFileStorageRepository>();
            // Both URLs go into one value separated by a semicolon. This is the field the stage's
            // placeholder reads.
            files.Get(file).Metadata["Links"] = new SingleMetadataItem("Links", $"{good};{gone}");
            await files.Commit();
        }
        var settings = new SettingsModel();
        var page = new RIAPage { Id = "idx", Name = "Mail", Actions = Array.Empty<PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.CustomAction>() };
        page.PreProcessing.Stages.Add(new PreProcessingStage
        {
            Name = "Links", ShortName = "links",
            Processor = new DownloadLinkPreProcessorStage
            {
                Action = DownloadLinkType.Placeholder, DownloadLinkPlaceholder = "{{ fields[\"Links\"] }}", FailedLinkMetadataTarget = "Failed Links"
            }
        });
        settings.AppPages.Add(page);
        var pages = new LegacyPageManagementService(settings);
        var indexingPage = pages.GetPages().OfType<IIndexingPage>().Single();
        var stage = indexingPage.PreProcessors.OfType<DownloadLinkStage>().Single();

        using (var scope = _store.Services.CreateScope())
        {
            var services = scope.ServiceProvider;
            var executor = new DownloadLinkPreProcessingStageExecutor(new StageResolverHelper(pages), NullLogger<DownloadLinkPreProcessingStageExecutor>.Instance,
                services.GetRequiredService<SettingsModel>(), services.GetRequiredService<IFileStorageRepository>(), services.GetRequiredService<IMediator>());
            // The item id is a fresh Guid that names no stored item, so the stage is run against
            // the file alone.
            var result = await executor.Execute(new PreProcessorStageContext(Guid.NewGuid(), Guid.NewGuid(), stage, file, indexingPage) { StageId = stage.Id }, stage, CancellationToken.None);
            Assert.False(result.IsError);
        }
        // Stopping makes the pending GetContextAsync throw, so awaiting the serving task returns
        // instead of hanging.
        server.Stop();
        await serving;

        using var after = _store.Services.CreateScope();
        var stored = after.ServiceProvider.GetRequiredService<IFileStorageRepository>().Get(file);
        // Single throws unless exactly one attachment carries the server's file name.
        var receipt = stored.Attachments.Single(a => a.Info.Name == "receipt.txt");
        using (var content = new StreamReader(receipt.Open()))
            Assert.Equal("Receipt R-17", content.ReadToEnd());
        // Only the unreachable link is recorded; the one that downloaded is not listed.
        Assert.Equal(gone, ((SingleMetadataItem)stored.Metadata["FailedLinks"]).Value);
    }

    private static int freePort()
    {
        // Port 0 lets the system pick a free port. The probe is stopped at once so the
        // HttpListener can bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }
}
