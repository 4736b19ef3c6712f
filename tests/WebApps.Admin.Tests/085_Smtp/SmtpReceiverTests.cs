/*
 * Wires the real receiver pieces together for each test: an in-memory SQLite storage context, a
 * folder-backed raw message store, a rule executor with relay and delete runners, the mail service
 * and the SMTP server. All of them share one settings object. A test adds its rules to that
 * object, starts the server and sends mail with a MailKit client. It then calls ProcessAllPending
 * and checks the stored status. Each test instance gets its own database, folder and port.
 */
using System.Buffers;
using System.IO.Abstractions;
using System.Net;
using System.Net.Sockets;
using MailKit.Net.Smtp;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using MimeKit;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;
using PriraTor.WebApps.Administration.Storage;
using PriraTor.WebApps.SMTP;
using PriraTor.WebApps.SMTP.Infrastructure.SmtpServer;
using PriraTor.WebApps.SMTP.Rules;
using PriraTor.WebApps.SMTP.Rules.Actions;
using PriraTor.WebApps.SMTP.Rules.Conditions;
using PriraTor.WebApps.SMTP.Storage;
using WebApps.Admin.Tests.Shared;

namespace WebApps.Admin.Tests.Smtp;

/// <summary>
/// The receiver as the web app joins it (089's SmtpModule): the SMTP server hands each message to
/// the mail service, which stores it (administration storage on SQLite, raw message in a folder);
/// the sweep runs the settings' rules and their action runners.
/// </summary>
public sealed class SmtpReceiverTests : IAsyncLifetime
{
    /// <summary>
    /// An in-memory SQLite database lives only while this connection is open, so the connection is
    /// opened first and disposed last.
    /// </summary>
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    /// <summary>
    /// A fresh folder for each test instance holds the raw messages; it is deleted on dispose.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "smtp-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// The server and the mail service hold this same instance, so rules and network settings
    /// changed during a test are seen by both.
    /// </summary>
    private readonly SettingsModel _settings = new();
    private StorageContext _context;
    private MessageRespository _repository;
    private MailService _mailService;
    private Server _server;

    public async Task InitializeAsync()
    {
        await _connection.OpenAsync();
        // The context is built on the already open connection, so the schema and the data stay in
        // the one in-memory database.
        _context = new SqliteStorageContext(new DbContextOptionsBuilder().UseSqlite(_connection).Options);
        await _context.Database.EnsureCreatedAsync();
        _repository = new MessageRespository(_context);
        var fileSystem = new FileSystem();
        var store = new FilesystemMessageStore(fileSystem.DirectoryInfo.FromDirectoryName(_folder));
        // Only the two runners the tests' rules need are given; any other action type throws,
        // naming that type.
        var runners = new ResolvingActionFactory(type =>
            type == typeof(IActionRunner<RelayAction>) ? new RelayActionRunner() :
            type == typeof(IActionRunner<DeleteAction>) ? new DeleteActionRunner() :
            throw new InvalidOperationException($"No runner for {type}"));
        // Relay and delete consume no capture quota, so the capture services are not reached.
        var executor = new RuleExecutor(fileSystem, store, runners, new ConditionFactory(), null, null, null);
        _mailService = new MailService(_repository, store, executor, _settings);
        // The port is set before the server is built; it comes from binding port 0 and releasing
        // it.
        _settings.SMTPSettings = new SMTPSettings { Enabled = true, Port = FreePort() };
        // The server is built but not started, because each test adds its rules first.
        _server = new Server(_mailService, _settings);
    }

    public async Task DisposeAsync()
    {
        // The server is stopped before the storage it writes to is disposed.
        await _server.Stop();
        await _context.DisposeAsync();
        await _connection.DisposeAsync();
        // The folder exists only once something has been stored.
        if (Directory.Exists(_folder))
            Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task A_received_message_is_stored_and_its_matching_rule_relays_it_with_its_attachment()
    {
        await using var relayTarget = await SmtpCapture.Start();
        // The condition value "invoice" is found in the subject "Your invoice 42". The relay
        // targets the capture server on loopback.
        _settings.SMTPRules.Add(new SmtpRule
        {
            Id = Guid.NewGuid(),
            Name = "invoices",
            Conditions = { new SmtpCondition { Property = SmtpConditionProperty.Subject, Constraint = SmtpConditionConstraint.Contains, Value = "invoice" } },
            Action = new SmtpRelayAction { Host = "127.0.0.1", Port = relayTarget.Port }
        });
        await _server.Start(CancellationToken.None);
        Assert.True(_server.IsRunning);

        await Send(Message("Your invoice 42", ("inv-42.pdf", "%PDF-1.4 invoice")));

        // The message is already pending once the client's send completes; the rules run only at
        // ProcessAllPending.
        var stored = Assert.Single(await _repository.GetAllPending());
        Assert.Equal("Your invoice 42", stored.Summary.Subject);
        Assert.Equal("inv-42.pdf", Assert.Single(stored.Summary.Attachments).Name);
        // Host records where the mail came from, which is the loopback client.
        Assert.Equal("127.0.0.1", stored.Summary.Host);

        await _mailService.ProcessAllPending();

        // Exactly one message reached the relay target, and its attachment decodes back to the
        // bytes that were sent.
        var relayed = Assert.Single(relayTarget.Received);
        var attachment = Assert.IsType<MimePart>(Assert.Single(relayed.Attachments));
        using var content = new MemoryStream();
        await attachment.Content.DecodeToAsync(content);
        Assert.Equal("%PDF-1.4 invoice", System.Text.Encoding.ASCII.GetString(content.ToArray()));
        Assert.Equal(MailItemStatus.Processed, (await _repository.GetById(stored.Id)).Status);
        // Processing removes the raw message file, which leaves the folder empty.
        Assert.Empty(Directory.EnumerateFiles(_folder, "*", SearchOption.AllDirectories));
    }

    [Fact]
    public async Task A_message_no_rule_matches_is_held_and_one_from_outside_the_allowed_networks_is_refused()
    {
        // The rule's sender differs from the sender that Message sets, so this rule never matches.
        _settings.SMTPRules.Add(new SmtpRule
        {
            Id = Guid.NewGuid(),
            Conditions = { new SmtpCondition { Property = SmtpConditionProperty.From, Constraint = SmtpConditionConstraint.Matches, Value = "billing@example.test" } },
            Action = new SmtpDeleteAction()
        });
        await _server.Start(CancellationToken.None);

        await Send(Message("Hello"));
        await _mailService.ProcessAllPending();
        // A message that no rule matches is held rather than removed.
        Assert.Equal(MailItemStatus.Hold, Assert.Single(await _repository.GetAllHeld()).Status);

        await _server.Stop();
        _settings.SMTPSettings.AllowedNetworks = ["10.0.0.0-10.255.255.255"];
        // A port of its own: the stopped listener may still hold the old one for a moment.
        _settings.SMTPSettings.Port = FreePort();
        // A new server is built to run with the changed settings.
        _server = new Server(_mailService, _settings);
        await _server.Start(CancellationToken.None);
        await Assert.ThrowsAsync<SmtpCommandException>(() => Send(Message("Refused")));
    }

    [Fact]
    public async Task A_rule_on_the_body_matches_a_message_whose_text_holds_its_value()
    {
        // The text body "See attached." that Message writes contains "attached".
        _settings.SMTPRules.Add(new SmtpRule
        {
            Id = Guid.NewGuid(),
            Conditions = { new SmtpCondition { Property = SmtpConditionProperty.Body, Constraint = SmtpConditionConstraint.Contains, Value = "attached" } },
            Action = new SmtpDeleteAction()
        });
        await _server.Start(CancellationToken.None);

        await Send(Message("Hello"));
        var stored = Assert.Single(await _repository.GetAllPending());
        await _mailService.ProcessAllPending();

        // The delete action leaves the item Removed, whereas the relay in the first test left it
        // Processed.
        Assert.Equal(MailItemStatus.Removed, (await _repository.GetById(stored.Id)).Status);
    }

    /// <summary>
    /// The sender, recipient and text body are fixed; each attachment is its ASCII bytes, sent as
    /// application/pdf.
    /// </summary>
    private static MimeMessage Message(string subject, params (string Name, string Content)[] attachments)
    {
        var message = new MimeMessage();
        message.From.Add(MailboxAddress.Parse("sender@example.test"));
        message.To.Add(MailboxAddress.Parse("inbox@example.test"));
        message.Subject = subject;
        var body = new BodyBuilder { TextBody = "See attached." };
        foreach (var (name, content) in attachments)
            body.Attachments.Add(name, System.Text.Encoding.ASCII.GetBytes(content), ContentType.Parse("application/pdf"));
        message.Body = body.ToMessageBody();
        return message;
    }

    private async Task Send(MimeMessage message)
    {
        using var client = new SmtpClient();
        // The listener comes up on its own task, so the first connect may come too early.
        for (var attempt = 0; ; attempt++)
        {
            // Attempts 0 to 49 are retried 100 ms apart, about five seconds in all; the 51st
            // failure is not caught and fails the test.
            try
            {
                await client.ConnectAsync("127.0.0.1", _settings.SMTPSettings.Port, MailKit.Security.SecureSocketOptions.None);
                break;
            }
            catch (SocketException) when (attempt < 50)
            {
                await Task.Delay(100);
            }
        }

        await client.SendAsync(message);
        // Passing true sends QUIT before the connection closes.
        await client.DisconnectAsync(true);
    }

    /// <summary>
    /// Uses the same port picking as the capture server.
    /// </summary>
    private static int FreePort() => SmtpCapture.FreePort();
}
