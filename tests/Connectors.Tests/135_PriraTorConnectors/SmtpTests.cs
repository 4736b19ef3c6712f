/*
 * Runs the SMTP connector's upload action against an SMTP server hosted in the test process on a
 * loopback port. The server's message store parses every received message and keeps it in a queue.
 * The constructor picks a free port and starts the server in the background under a cancellation
 * token, and Dispose cancels it, disposes the connector and deletes the temporary folder. One test
 * checks the parsed message's subject, recipients, sender, body and attachment. The other checks
 * the built-in field list, and that a failed connection gives an error and stores nothing.
 */
using System.Buffers;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using Connectors.Tests.Shared;
using MimeKit;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using SmtpServer;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace Connectors.Tests.Smtp;

/// <summary>
/// The SMTP connector, loaded through its manifest, sending to an SMTP server on 127.0.0.1 (the
/// SmtpServer package) that keeps what it receives.
/// </summary>
public sealed class SmtpTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("smtp").FullName;
    /// <summary>
    /// One connector per test, since xUnit creates the class anew for each test; Dispose releases
    /// it.
    /// </summary>
    private readonly ManifestConnector _connector = new(typeof(PriraTor.Connectors.Smtp.Client.Connector), "SMTP");
    private readonly CancellationTokenSource _stop = new();
    private readonly ReceivedMessages _received = new();
    private readonly int _port;

    public SmtpTests()
    {
        // Port 0 lets the operating system pick a free port, which is read and released so the
        // SMTP server can listen on it.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        var options = new SmtpServerOptionsBuilder().ServerName("localhost")
            .Endpoint(builder => builder.Endpoint(new IPEndPoint(IPAddress.Loopback, _port))).Build();
        var services = new SmtpServer.ComponentModel.ServiceProvider();
        services.Add(_received);
        // The server task is not awaited; it keeps running until _stop is cancelled in Dispose.
        _ = new SmtpServer.SmtpServer(options, services).StartAsync(_stop.Token);
    }

    public void Dispose()
    {
        _stop.Cancel();
        _connector.Dispose();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task Upload_sends_the_document_as_an_attachment_to_the_mapped_recipients()
    {
        var context = new ApplicationContext();
        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context,
            ("Server", "127.0.0.1"), ("Port", _port.ToString()), ("Username", "scanner@example.com"));
        var upload_settings = Settings.Of(upload.SettingDefinitions, context);

        var document = Path.Combine(_folder, "invoice-17.pdf");
        File.WriteAllText(document, "%PDF-1.4 invoice 17");

        // The To field has an empty entry between its two recipients, and the assertion below
        // expects exactly those two addresses in order, so the empty entry must be dropped. From
        // holds a display name, not an address.
        var fields = FieldSets.Of(false, ("Subject", "Invoice 17"), ("To", "ap@example.com; ; boss@example.com"), ("CC", ""), ("BCC", ""),
            ("Message Body HTML", ""), ("Message Body Text", "Please find the invoice attached."), ("From", "Scanner"),
            ("Reply To", ""), ("Read Receipt", "false"), ("Attachments", ""));

        var result = await upload.UploadDocumentAsync(context, connection, upload_settings, fields, document, string.Empty,
                                                      new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        // No waiting is needed: the server stores a message before it replies to the client, so
        // the queue already holds it when the upload returns.
        Assert.True(result == ActionResult.Success, context.Log + string.Join("; ", context.UserErrors));
        var message = Assert.Single(_received.Messages);
        Assert.Equal("Invoice 17", message.Subject);
        Assert.Equal(["ap@example.com", "boss@example.com"], message.To.Mailboxes.Select(mailbox => mailbox.Address));
        // The sender address comes from the connection's Username, not from the From field.
        Assert.Equal("scanner@example.com", message.From.Mailboxes.Single().Address);
        Assert.Contains("Please find the invoice attached.", message.TextBody);
        var attachment = (MimePart)Assert.Single(message.Attachments);
        Assert.Equal("invoice-17.pdf", attachment.FileName);
        using var content = new MemoryStream();
        // DecodeTo undoes the attachment's transfer encoding, so the bytes compared are the file's
        // own.
        attachment.Content.DecodeTo(content);
        Assert.Equal("%PDF-1.4 invoice 17", System.Text.Encoding.ASCII.GetString(content.ToArray()));
    }

    [Fact]
    public async Task Builtin_fields_list_the_email_parts_and_a_server_that_is_not_there_fails_the_upload()
    {
        var context = new ApplicationContext();
        var upload = _connector.Action<IAsyncUploadDocument>("UploadDocument");
        // No server listens on port 1 of the loopback address, so the connection attempt fails.
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context, ("Server", "127.0.0.1"), ("Port", "1"));
        var upload_settings = Settings.Of(upload.SettingDefinitions, context);

        // The definition starts out allowing arbitrary field names, so the later check that it is
        // false shows the call switched that off.
        var definition = new PriraTor.ConnectorHost.Client.Upload.FieldSetDefinition("Root", false)
        {
            AllowArbitraryFieldNameEntry = true,
            AvailableFieldTypes = [],
            ValueRequired = default,
            ValueRequiredDefault = default
        };
        Assert.Equal(ActionResult.Success, upload.GetBuiltinUploadFields(context, connection, upload_settings, definition));
        Assert.False(definition.AllowArbitraryFieldNameEntry);
        Assert.True(definition.Contains("Message Body Text") && definition.Contains("Attachments"));

        var document = Path.Combine(_folder, "a.pdf");
        File.WriteAllText(document, "%PDF");
        var fields = FieldSets.Of(false, ("Subject", "s"), ("To", "ap@example.com"), ("CC", ""), ("BCC", ""), ("Message Body HTML", ""),
            ("Message Body Text", "t"), ("From", ""), ("Reply To", ""), ("Read Receipt", ""), ("Attachments", ""));
        var result = await upload.UploadDocumentAsync(context, connection, upload_settings, fields, document, string.Empty,
                                                      new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        // The failed connection makes the upload return Error with a user error about connecting,
        // and nothing reaches the test's server.
        Assert.Equal(ActionResult.Error, result);
        Assert.Contains(context.UserErrors, error => error.Contains("Unable to connect"));
        Assert.Empty(_received.Messages);
    }

    /// <summary>
    /// Message store registered with the SMTP server; SaveAsync receives each message's raw bytes
    /// once the client has sent them.
    /// </summary>
    private sealed class ReceivedMessages : MessageStore
    {
        /// <summary>
        /// A concurrent queue, because the server saves messages on its own session tasks while the
        /// test reads the queue.
        /// </summary>
        public ConcurrentQueue<MimeMessage> Messages { get; } = new();

        public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellation_token)
        {
            // ToArray copies the possibly multi-segment sequence into one buffer for MimeKit to
            // parse, and replying Ok tells the client the message was accepted.
            Messages.Enqueue(MimeMessage.Load(new MemoryStream(buffer.ToArray())));
            return Task.FromResult(SmtpResponse.Ok);
        }
    }
}
