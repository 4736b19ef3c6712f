/*
 * Sends mail through SmtpService to SmtpListener, which speaks just enough SMTP to accept or
 * refuse a recipient. Each test checks both what the listener received and the row written to
 * EmailLogs. Every test instance owns an in-memory SQLite database and a temporary settings root,
 * and Dispose removes both. service points the notification settings at the listener's port with
 * no transport security and shares the test's storage context with the logging service.
 */
using System.IO.Abstractions;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util.Smtp;
using PriraTor.WebApps.Util.Smtp.Logging;

namespace WebApps.Tests.Smtp;

/// <summary>
/// Mail goes to a small SMTP listener on 127.0.0.1 that the test starts; every send is logged.
/// </summary>
public class SmtpServiceTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), $"smtp-{Guid.NewGuid():N}");
    /// <summary>
    /// An in-memory SQLite database exists only while its connection is open. So the connection is
    /// opened in the constructor, kept in a field, and closed in Dispose after the context.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly StorageContext _context;

    public SmtpServiceTests()
    {
        _connection.Open();
        _context = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        // The in-memory database starts empty, so EnsureCreated builds the schema on the open
        // connection before any log row is written.
        _context.Database.EnsureCreated();
    }

    public void Dispose()
    {
        _context.Dispose();
        _connection.Dispose();
        if (Directory.Exists(_root))
        {
            Directory.Delete(_root, true);
        }
    }

    private SmtpService service(int port)
    {
        var fileSystem = new FileSystem();
        var settings = new SettingsManager(Path.Combine(_root, "settings.xml"), Path.Combine(_root, "backups"), fileSystem, null);
        var notifications = settings.Cached.NotificationSettings;
        notifications.SmtpHostName = "127.0.0.1";
        notifications.SmtpPort = port.ToString();
        notifications.SmtpFromAdddress = "webapps@example.test";
        notifications.SmtpFromName = "Web Apps";
        notifications.SmtpSecurity = SmtpSecurity.None;
        return new SmtpService(settings, new LegacyEncryptionHelper(fileSystem, Path.Combine(_root, "key")), new SmtpLoggingService(_context));
    }

    [Fact]
    public async Task A_message_is_delivered_to_the_smtp_server_and_logged()
    {
        using var server = new SmtpListener();

        Assert.True(await service(server.Port).SendEmail("someone@example.test", "Invoice ready", "<p>Invoice 7</p>"));

        // Received completes only when the session ends with QUIT or the client disconnects, so
        // awaiting it after SendEmail returns the whole conversation.
        var received = await server.Received;
        Assert.Contains("MAIL FROM:<webapps@example.test>", received);
        Assert.Contains("RCPT TO:<someone@example.test>", received);
        Assert.Contains("Subject: Invoice ready", received);
        var log = await _context.EmailLogs.SingleAsync();
        Assert.True(log.Success);
        Assert.Contains("someone@example.test", log.To);
    }

    [Fact]
    public async Task A_refused_recipient_fails_the_send_and_is_logged_as_failed()
    {
        using var server = new SmtpListener(refuseRecipients: true);

        // The 550 reply to RCPT makes the send throw SmtpCommandException with
        // RecipientNotAccepted, yet a log row marked as failed is still expected.
        var refused = await Assert.ThrowsAsync<MailKit.Net.Smtp.SmtpCommandException>(() => service(server.Port).SendEmail("nobody@example.test", "s", "b"));
        Assert.Equal(MailKit.Net.Smtp.SmtpErrorCode.RecipientNotAccepted, refused.ErrorCode);

        var log = await _context.EmailLogs.SingleAsync();
        Assert.False(log.Success);
    }

    /// <summary>
    /// Answers one SMTP session on a free local port and keeps what the client sent.
    /// </summary>
    private sealed class SmtpListener : IDisposable
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port, which Port then reads from the
        /// bound endpoint.
        /// </summary>
        private readonly TcpListener _listener = new(IPAddress.Loopback, 0);

        public SmtpListener(bool refuseRecipients = false)
        {
            _listener.Start();
            // serve starts in the constructor, so the listener is already waiting when the client
            // connects. It handles a single client and then completes with everything logged.
            Received = serve(refuseRecipients);
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public Task<string> Received { get; }

        private async Task<string> serve(bool refuseRecipients)
        {
            var log = new StringBuilder();
            using var client = await _listener.AcceptTcpClientAsync();
            using var stream = client.GetStream();
            using var reader = new StreamReader(stream, Encoding.ASCII);
            // SMTP lines end in CRLF, and each reply must reach the client before it sends its
            // next command, hence the CRLF NewLine and AutoFlush.
            using var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            await writer.WriteLineAsync("220 localhost ready");
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                log.AppendLine(line);
                var command = line.ToUpperInvariant();
                if (command.StartsWith("EHLO") || command.StartsWith("HELO"))
                {
                    await writer.WriteLineAsync("250 localhost");
                }
                else if (command.StartsWith("RCPT") && refuseRecipients)
                {
                    // Only RCPT can be refused. Any command not matched by these branches, MAIL
                    // FROM included, gets 250.
                    await writer.WriteLineAsync("550 no such user");
                }
                else if (command.StartsWith("DATA"))
                {
                    await writer.WriteLineAsync("354 end with .");
                    // Message lines are logged until the lone dot that ends DATA, and the dot
                    // itself is not logged. This is how headers such as Subject appear in
                    // Received.
                    while ((line = await reader.ReadLineAsync()) != null && line != ".")
                    {
                        log.AppendLine(line);
                    }

                    await writer.WriteLineAsync("250 queued as 1");
                }
                else if (command.StartsWith("QUIT"))
                {
                    await writer.WriteLineAsync("221 bye");
                    break;
                }
                else
                {
                    await writer.WriteLineAsync("250 ok");
                }
            }

            return log.ToString();
        }

        /// <summary>
        /// Stopping the listener ends any pending accept; Received is not awaited here.
        /// </summary>
        public void Dispose() => _listener.Stop();
    }
}
