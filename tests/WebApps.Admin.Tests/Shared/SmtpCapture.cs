/*
 * Acts as the message store of a real SMTP server library instance. Once registered as its
 * service, it gets each accepted message's raw bytes in SaveAsync, parses them and appends the
 * result to Received. Start binds to loopback on Port and leaves the server running on a task
 * until DisposeAsync cancels it.
 */
using System.Buffers;
using System.Net;
using System.Net.Sockets;
using MimeKit;
using SmtpLibrary = global::SmtpServer;

namespace WebApps.Admin.Tests.Shared;

/// <summary>
/// An SMTP server on 127.0.0.1 that the tests send mail to; it keeps what it receives.
/// </summary>
internal sealed class SmtpCapture : SmtpLibrary.Storage.MessageStore, IAsyncDisposable
{
    private readonly CancellationTokenSource _stop = new();
    private Task _running;

    /// <summary>
    /// The port is picked once, when the instance is built, before Start binds to it.
    /// </summary>
    public int Port { get; } = FreePort();

    public List<MimeMessage> Received { get; } = new();

    public static async Task<SmtpCapture> Start()
    {
        var target = new SmtpCapture();
        var options = new SmtpLibrary.SmtpServerOptionsBuilder().ServerName("capture").Endpoint(b => b.Endpoint(new IPEndPoint(IPAddress.Loopback, target.Port))).Build();
        var services = new SmtpLibrary.ComponentModel.ServiceProvider();
        services.Add(target);
        // The server task runs until the token is cancelled, so it is kept rather than awaited.
        target._running = new SmtpLibrary.SmtpServer(options, services).StartAsync(target._stop.Token);
        // Start returns after one yield and does not wait for the listener to come up.
        await Task.Yield();
        return target;
    }

    public static int FreePort()
    {
        // Port 0 makes the OS assign a free port, which is read and then released.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public override Task<SmtpLibrary.Protocol.SmtpResponse> SaveAsync(SmtpLibrary.ISessionContext context, SmtpLibrary.IMessageTransaction transaction,
        ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
    {
        // Saves are locked so that messages from separate sessions are appended one at a time.
        lock (Received)
            Received.Add(MimeMessage.Load(new MemoryStream(buffer.ToArray())));
        // Ok tells the sender that the message was accepted.
        return Task.FromResult(SmtpLibrary.Protocol.SmtpResponse.Ok);
    }

    public async ValueTask DisposeAsync()
    {
        _stop.Cancel();
        // Cancelling ends the server task with OperationCanceledException, which is expected here.
        try { await _running; } catch (OperationCanceledException) { }
    }
}
