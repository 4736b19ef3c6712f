/*
 * Tests the authority-server HTTP clients against a local listener that answers every request the
 * same way. A factory built from an address, tenant and key makes a discovery client. The tests
 * check the request method, path and headers, how an error status becomes an unsuccessful result,
 * and when a failure becomes AuthorityServerOfflineException. The last test traces the delays and
 * retry decisions of WaitAndRetryStrategy.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Client;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Http.Resilience;

namespace Routing.Tests.AuthorityServer;

/// <summary>
/// Answers every request on 127.0.0.1 with one fixed status and body, and records what it got.
/// </summary>
internal sealed class OneAnswerServer : IDisposable
{
    private readonly HttpListener _listener = new();
    /// <summary>
    /// The accept loop runs on its own task until the listener stops.
    /// </summary>
    private readonly Task _loop;

    public OneAnswerServer(HttpStatusCode status, string body)
    {
        Port = FreePort();
        _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
        _listener.Start();
        _loop = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // Stop makes GetContextAsync throw, and catching that ends the loop instead of
                // faulting the task.
                try { context = await _listener.GetContextAsync(); } catch { return; }
                // The request is recorded before the answer is sent, so by the time the client's
                // await returns, the request is already in Requests.
                Requests.Add((context.Request.HttpMethod, context.Request.RawUrl, context.Request.Headers[AuthorityServerClientBase.API_KEY_HEADER], context.Request.Headers[AuthorityServerClientBase.TENANT_ID_HEADER]));
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        });
    }

    public int Port { get; }
    public List<(string Method, string Url, string ApiKey, string Tenant)> Requests { get; } = [];

    /// <summary>
    /// Binds port 0 so the system picks an unused port, reads it and releases it. When nothing then
    /// listens there, as in the refused-connection test, connecting is refused.
    /// </summary>
    public static int FreePort()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    public void Dispose()
    {
        _listener.Stop();
        _listener.Close();
    }
}

public class AuthorityServerClientTests
{
    /// <summary>
    /// Declines every retry, so an unreachable server is reported as offline at once.
    /// </summary>
    private sealed class RefusingOfflineHandler : IServerOfflineHandler
    {
        public bool ShouldRetry() => false;
    }

    /// <summary>
    /// Every client from this factory targets the local port and sends "key-1" and "tenant-1",
    /// which the first test expects back as headers. A request may take at most five seconds.
    /// </summary>
    private static AuthorityServerClientFactory Factory(int port, IRetryStrategy retry_strategy = null)
        => new(new AuthorityServerEndpointOptions($"http://127.0.0.1:{port}/", "tenant-1", "key-1"),
            new AuthorityServerClientFactoryOptions { RequestTimeout = TimeSpan.FromSeconds(5), RetryStrategy = retry_strategy }, NullLogger.Instance);

    [Fact]
    public async Task Profile_sets_are_read_with_the_key_and_tenant_headers()
    {
        using var server = new OneAnswerServer(HttpStatusCode.OK,
            "[{\"name\":\"Set A\",\"meta\":{\"uid\":\"5d0c\",\"createdTime\":\"2024-01-02T03:04:05Z\",\"modifiedTime\":\"2024-01-02T03:04:05Z\"},\"discoveryProfiles\":[]}]");
        using var client = Factory(server.Port).CreateDiscoveryClient();

        var result = await client.GetAllDiscoveryProfileSetsAsync();

        Assert.True(result.Success);
        var set = Assert.Single(result.Value);
        Assert.Equal("Set A", set.Name);
        Assert.Equal(2024, set.Meta.CreatedTime.InUtc().Year);
        // The tuple checks the method, path, key header and tenant header of the single request.
        Assert.Equal(("GET", "/api/v1/discovery/profilesets", "key-1", "tenant-1"), Assert.Single(server.Requests));
    }

    [Fact]
    public async Task An_error_status_comes_back_as_an_unsuccessful_result_with_the_server_message()
    {
        using var server = new OneAnswerServer(HttpStatusCode.NotFound, "no such profile set");
        using var client = Factory(server.Port).CreateDiscoveryClient();
        var uid = Guid.NewGuid();

        var result = await client.DeleteDiscoveryProfileSetAsync(uid);

        Assert.False(result.Success);
        Assert.Equal(HttpStatusCode.NotFound, result.StatusCode);
        Assert.Contains("no such profile set", result.ErrorMessage);
        // The uid is formatted with "D", so the path holds its hyphenated form.
        Assert.Equal($"/api/v1/discovery/profilesets/{uid:D}", server.Requests[0].Url);
    }

    [Fact]
    public async Task A_refused_connection_marks_the_connection_manager_offline()
    {
        // No server listens on a freshly freed port, so the connect fails. With retries refused,
        // the manager throws the offline exception and reports Offline.
        var factory = new ConnectionManagerFactory(NullLogger.Instance, Factory(OneAnswerServer.FreePort()), new RefusingOfflineHandler(), NullWarningHandler.Instance);
        using var manager = factory.Create(Guid.NewGuid());

        await Assert.ThrowsAsync<AuthorityServerOfflineException>(() => manager.GetDiscoveryProfilesAsync());
        Assert.True(manager.Offline);
    }

    [Fact]
    public async Task Service_unavailable_is_offline_when_no_retry_is_allowed()
    {
        using var server = new OneAnswerServer(HttpStatusCode.ServiceUnavailable, "");
        // A 503 reply, with a retry strategy that asks the refusing handler, ends in the offline
        // exception rather than an unsuccessful result.
        using var client = Factory(server.Port, new ServerOfflineRetryStrategy(new RefusingOfflineHandler())).CreateDiscoveryClient();

        await Assert.ThrowsAsync<AuthorityServerOfflineException>(() => client.GetDiscoveryProfileSetAsync(Guid.NewGuid()));
    }

    /// <summary>
    /// The rows follow a delay of 2^attempt seconds capped at 60. For example, attempt 2 gives 4
    /// seconds, and attempt 9 would give 512 but is held to 60. Retry is true in the rows below 3,
    /// the limit passed to the constructor.
    /// </summary>
    [Theory]
    [InlineData(0, 1, true)]
    [InlineData(2, 4, true)]
    [InlineData(3, 8, false)]
    [InlineData(9, 60, false)]
    public void Wait_and_retry_backs_off_exponentially_up_to_a_minute(int attempt, int seconds, bool retry)
    {
        var result = new WaitAndRetryStrategy(3).ShouldRetry(new ShouldRetryArguments { RetryAttempt = attempt, Reason = RetryReason.ConnectFailure });

        Assert.Equal(TimeSpan.FromSeconds(seconds), result.Delay);
        Assert.Equal(retry, result.Retry);
    }
}
