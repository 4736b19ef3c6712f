/*
 * Checks the lock path without a network: a fake handler stands in for the Authority server, and
 * the client and lock manager are built on top of it. The test asserts that a granted lock reports
 * Locked, that Release succeeds, and that exactly one lock request and then one release request
 * reached the handler.
 */
using System.Net;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.AuthorityServer.Client;
using PriraTor.Core.AuthorityServer;

namespace Server.Tests.PriraTorCore;

/// <summary>
/// A lock the Authority server grants is held, and releasing it tells the server.
/// </summary>
public class ResourceLockTests
{
    [Fact]
    public void Granted_lock_reports_locked_and_its_release_reaches_the_server()
    {
        var server = new GrantingServer();
        // GrantingServer is passed as the client's transport, so every request the manager makes
        // lands in its SendAsync and is recorded there.
        var client = new ResourceLockClient(new HttpClientOptions(new Uri("http://localhost/"), null, null, TimeSpan.FromSeconds(10)), server, NullLogger.Instance);
        var manager = new ResourceLockManager(client, NullLogger.Instance);

        var resource_lock = manager.Lock("UploadSchedule", "Nightly", "user", "machine", 60);

        Assert.True(resource_lock.Locked);
        Assert.True(resource_lock.Release());
        // Paths keeps requests in send order, so this also checks that the lock came before the
        // release and that no other call was made.
        Assert.Equal(["/api/v1/locks/lock", "/api/v1/locks/release"], server.Paths);
    }

    private sealed class GrantingServer : HttpMessageHandler
    {
        public List<string> Paths { get; } = [];

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            // Only the path is kept; AbsolutePath drops host and query, so the assertion depends
            // on the route alone.
            Paths.Add(request.RequestUri!.AbsolutePath);
            // The server answers a granted claim with the claim itself.
            return new HttpResponseMessage(HttpStatusCode.Created) { Content = new StringContent(await request.Content!.ReadAsStringAsync(cancellation_token)) };
        }
    }
}
