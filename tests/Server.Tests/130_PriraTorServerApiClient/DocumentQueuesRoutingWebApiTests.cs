/*
 * Runs the document-queue client against a RoutingWebApi built in a fresh temporary folder, with
 * the service API key set and a claim lifetime chosen by each test. Start builds the settings,
 * starts the API and returns a client for its queues. Dispose stops the API before deleting the
 * folder that holds the queue database and stored files. The first test takes an item with one
 * file through claiming, refused second claims, download, release, reclaim and delete. The second
 * shows a short claim lapsing and a client without the key being refused.
 */
using System.Net;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Server.Api.Client;
using PriraTor.Server.Api.Contracts.Requests;
using Server.Tests.Common;

namespace Server.Tests.ServerApiClient;

/// <summary>
/// 130's document-queue client against the routing server's own web API (Core's Startup hosted by 190's
/// WebServiceHost, as RouteService starts it), its queues in a SQLite file and a file store in a temporary common
/// data folder, behind the service API key.
/// </summary>
public sealed class DocumentQueuesRoutingWebApiTests : IDisposable
{
    /// <summary>
    /// The Guid keeps each test's folder apart; the "N" format writes it without hyphens.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "queues-" + Guid.NewGuid().ToString("N"));
    private RoutingWebApi? _api;

    public void Dispose()
    {
        // The API is disposed first so that files it still holds open can be deleted.
        _api?.Dispose();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task Client_queues_an_item_with_a_file_claims_it_downloads_it_and_releases_it()
    {
        // Ten minutes is far longer than the test runs, so no claim can lapse in the middle of it.
        var client = Start(TimeSpan.FromMinutes(10));

        var queue = await client.CreateQueueAsync(new CreateDocumentQueueRequest { Name = "Invoices" });
        Assert.Equal("Invoices", (await client.GetQueueByIdAsync(queue.Id)).Name);

        var content = "%PDF-1.4 invoice"u8.ToArray();
        var item = await client.CreateItemAsync(queue.Id, new CreateDocumentQueueItemRequest { Subject = "Invoice 42" },
            [new UploadFile("invoice 42.pdf", new MemoryStream(content))]);
        var file = Assert.Single(item.Files);
        Assert.Equal(content.Length, file.Size);
        Assert.Equal(1, Assert.Single(await client.GetQueueListAsync()).ItemCount);

        var claim = await client.ClaimItemByIdAsync(queue.Id, item.Id);
        Assert.Equal(item.Id, claim.Item.Id);
        // A claimed item cannot be claimed again. Claiming by id gives 404, and claiming the next
        // item fails because no unclaimed item remains.
        var refused = await Assert.ThrowsAsync<HttpRequestException>(() => client.ClaimItemByIdAsync(queue.Id, item.Id));
        Assert.Equal(HttpStatusCode.NotFound, refused.StatusCode);
        await Assert.ThrowsAsync<HttpRequestException>(() => client.ClaimNextItemAsync(queue.Id));

        var downloaded = new MemoryStream();
        await client.DownloadFileByIdAsync(queue.Id, item.Id, file.Id, downloaded);
        Assert.Equal(content, downloaded.ToArray());

        // After release the item is free again, and ClaimNextItemAsync picks it because it is the
        // queue's only item.
        await client.ReleaseClaimAsync(queue.Id, claim.ClaimId);
        var next = await client.ClaimNextItemAsync(queue.Id);
        Assert.Equal(item.Id, next.Item.Id);

        // The released claim id no longer holds the item, so deleting with it gives 409. Only the
        // claim that currently holds the item can delete it.
        var not_held = await Assert.ThrowsAsync<HttpRequestException>(() => client.DeleteItemAsync(queue.Id, item.Id, claim.ClaimId));
        Assert.Equal(HttpStatusCode.Conflict, not_held.StatusCode);
        await client.DeleteItemAsync(queue.Id, item.Id, next.ClaimId);
        Assert.Empty(await client.GetItemListAsync(queue.Id));
        // Deleting the item also removes its stored file from DocumentQueues/Files under the data
        // folder.
        Assert.Empty(Directory.GetFiles(Path.Combine(_folder, "DocumentQueues", "Files")));
    }

    [Fact]
    public async Task An_expired_claim_no_longer_holds_its_item_and_a_call_without_the_api_key_is_refused()
    {
        var client = Start(TimeSpan.FromMilliseconds(300));
        var queue = await client.CreateQueueAsync(new CreateDocumentQueueRequest { Name = "Letters" });
        var item = await client.CreateItemAsync(queue.Id, new CreateDocumentQueueItemRequest { Subject = "Letter" }, []);

        await client.ClaimItemByIdAsync(queue.Id, item.Id);
        // The 600 ms wait is twice the 300 ms claim lifetime, so the claim has lapsed before the
        // next claim is tried.
        await Task.Delay(600);
        Assert.Equal(item.Id, (await client.ClaimNextItemAsync(queue.Id)).Item.Id);

        // Same address as the working client but built without the key, so the API answers 401.
        var without_key = new DocumentQueuesClient(new Uri(_api!.BaseAddress), new SocketsHttpHandler(), NullLogger.Instance);
        var refused = await Assert.ThrowsAsync<HttpRequestException>(() => without_key.GetQueueListAsync());
        Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
    }

    private DocumentQueuesClient Start(TimeSpan claims_expire_after)
    {
        var settings = new ApplicationConfiguration();
        // This is the key the API requires on every call.
        settings.ServerSettings.ServiceApiKey = "key-1";
        _api = new RoutingWebApi(_folder, settings, claims_expire_after);
        return _api.Queues();
    }
}
