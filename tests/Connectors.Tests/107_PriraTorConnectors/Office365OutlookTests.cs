/*
 * Runs the Office 365 Outlook connector's mailbox upload and routing import against a local Graph
 * server, then inspects the messages that server holds. InitializeAsync starts the server with its
 * accepted token and adds the one user whose folders the tests use. It sets
 * MICROSOFT_GRAPH_BASE_ADDRESS and builds the connector with an OAuth2 service signed in with that
 * same token. DisposeAsync undoes these steps in reverse order. Tests in the MicrosoftGraph
 * collection run one at a time, which matters because the address variable is process-wide. Each
 * test builds its ApplicationContext from a new scope of the connector's services.
 */
using System.Text.Json.Nodes;
using Connectors.Tests.Shared;
using Microsoft.Extensions.DependencyInjection;
using MimeKit;
using PriraTor.ConnectorHost.Client;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Client.Actions;
using Stubs.MicrosoftGraphService;

namespace Connectors.Tests.Office365Outlook;

/// <summary>
/// The Office 365 Outlook connector (107, over its Graph library 136), loaded through its manifest, against the Graph
/// stand-in (stubs/MicrosoftGraphService) on 127.0.0.1: the stubbed Graph SDK (stubs/Microsoft.Graph.V4) takes the
/// stand-in's address from MICROSOFT_GRAPH_BASE_ADDRESS, and the host's OAuth2 handler factory holds the signed-in
/// user's token, the one the server was made with.
/// </summary>
[Collection("MicrosoftGraph")]
public sealed class Office365OutlookTests : IAsyncLifetime, IDisposable
{
    private const string TOKEN = "graph-test-token";
    private readonly string _folder = Directory.CreateTempSubdirectory("outlook").FullName;
    private GraphServer _server = null!;
    private GraphServer.User _user = null!;
    private ManifestConnector _connector = null!;

    public async Task InitializeAsync()
    {
        _server = await GraphServer.StartAsync(TOKEN);
        _user = _server.AddUser("Accounts Payable", "ap@contoso.example");
        Environment.SetEnvironmentVariable("MICROSOFT_GRAPH_BASE_ADDRESS", _server.BaseUrl);
        // Built with the server's own token, so the host's OAuth2 handler gives the connector a
        // token the server accepts.
        _connector = new ManifestConnector(typeof(PriraTor.Connectors.Microsoft.Office365.Outlook.Client.Connector), "Microsoft.Office365.Outlook",
            OAuth2Services.SignedIn(TOKEN));
    }

    public async Task DisposeAsync()
    {
        _connector.Dispose();
        Environment.SetEnvironmentVariable("MICROSOFT_GRAPH_BASE_ADDRESS", null);
        await _server.DisposeAsync();
    }

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task Upload_appends_the_email_file_to_the_mailbox_folder()
    {
        // A new scope gives this test's context its own scoped services from the connector's
        // container.
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var upload = _connector.Action<IAsyncUploadDocument>("AppendEmailFileToMailbox");
        // Connection settings are left at their defaults; the Graph address comes from the
        // environment variable.
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context);
        var inbox = _server.Folder(_user, "Inbox");

        // A one-part plain-text message written as a .eml file becomes the document the upload
        // reads.
        var eml = new MimeMessage();
        eml.From.Add(new MailboxAddress("Harbour Timber", "accounts@harbourtimber.example"));
        eml.To.Add(new MailboxAddress("Accounts Payable", "ap@contoso.example"));
        eml.Subject = "Invoice 77";
        eml.Body = new TextPart("plain") { Text = "Invoice 77 is attached." };
        var document = Path.Combine(_folder, "invoice-77.eml");
        await eml.WriteToAsync(document);

        var references = new DocumentReferences();
        // Mailbox is left empty, and Folder names the Inbox by the id the server gave it.
        var result = await upload.UploadDocumentAsync(context, connection, Settings.Of(upload.SettingDefinitions, context),
            FieldSets.Of(false, ("Mailbox", ""), ("Folder", inbox.Id)), document, string.Empty, references, NullDocumentInfo.Instance, CancellationToken.None);

        // On failure the context's log and user errors become the assertion message.
        Assert.True(result == ActionResult.Success, context.Log + string.Join("; ", context.UserErrors));
        var stored = Assert.Single(_server.Messages);
        // Compares, in one tuple, the folder, the subject, the first To address and the body text.
        // Trim drops the line ends around the written body text.
        Assert.Equal((inbox.Id, "Invoice 77", "ap@contoso.example", "Invoice 77 is attached."),
            (stored.FolderId, (string?)stored.Json["subject"], (string?)stored.Json["toRecipients"]?[0]?["emailAddress"]?["address"], ((string?)stored.Json["body"]?["content"])?.Trim()));
        // The upload's single reference holds the id the server gave the appended message.
        Assert.Equal(stored.Id, Assert.Single(references).InternalValue);
    }

    [Fact]
    public async Task Upload_keeps_the_senders_address_and_the_attachments_file_bytes_and_name()
    {
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var upload = _connector.Action<IAsyncUploadDocument>("AppendEmailFileToMailbox");
        var inbox = _server.Folder(_user, "Inbox");

        // A From header and no Sender header, and a base64-encoded file attachment, as most mail files have.
        var eml = new MimeMessage();
        eml.From.Add(new MailboxAddress("Harbour Timber", "accounts@harbourtimber.example"));
        eml.To.Add(new MailboxAddress("Accounts Payable", "ap@contoso.example"));
        eml.Subject = "Invoice 79";
        var body = new BodyBuilder { TextBody = "Invoice 79 is attached." };
        // The u8 literal gives the text's UTF-8 bytes. Adding an attachment makes BodyBuilder
        // produce a multipart body holding both the text and the file.
        body.Attachments.Add("invoice-79.pdf", "%PDF-1.4 invoice 79"u8.ToArray(), new ContentType("application", "pdf"));
        eml.Body = body.ToMessageBody();
        var document = Path.Combine(_folder, "invoice-79.eml");
        await eml.WriteToAsync(document);

        var result = await upload.UploadDocumentAsync(context, Settings.Of(_connector.Instance.SettingDefinitions, context), Settings.Of(upload.SettingDefinitions, context),
            FieldSets.Of(false, ("Mailbox", ""), ("Folder", inbox.Id)), document, string.Empty, new DocumentReferences(), NullDocumentInfo.Instance, CancellationToken.None);

        Assert.True(result == ActionResult.Success, context.Log + string.Join("; ", context.UserErrors));
        var stored = Assert.Single(_server.Messages);
        // Checks both the address and the display name of the From header in the created message.
        Assert.Equal(("accounts@harbourtimber.example", "Harbour Timber"),
            ((string?)stored.Json["from"]?["emailAddress"]?["address"], (string?)stored.Json["from"]?["emailAddress"]?["name"]));
        var attachment = Assert.Single(stored.Attachments);
        // Graph carries attachment bytes as base64 in contentBytes, so they are decoded and read
        // as UTF-8 to compare with the original text.
        Assert.Equal(("invoice-79.pdf", "%PDF-1.4 invoice 79"),
            ((string?)attachment["name"], System.Text.Encoding.UTF8.GetString(Convert.FromBase64String((string)attachment["contentBytes"]!))));
    }

    [Fact]
    public async Task Routing_import_downloads_the_attachment_of_a_message_in_the_folder_and_moves_the_message()
    {
        var inbox = _server.Folder(_user, "Inbox");
        var processed = _server.AddMailFolder(_user, "Processed");
        // Puts a message straight into the user's Inbox in Graph's JSON shape. It has one
        // fileAttachment whose contentBytes hold the PDF text in base64.
        _server.Deliver(inbox, new JsonObject
        {
            ["subject"] = "Invoice 78",
            ["from"] = new JsonObject { ["emailAddress"] = new JsonObject { ["address"] = "accounts@harbourtimber.example" } },
            ["body"] = new JsonObject { ["contentType"] = "text", ["content"] = "See attached." },
            ["attachments"] = new JsonArray(new JsonObject
            {
                ["@odata.type"] = "#microsoft.graph.fileAttachment", ["name"] = "invoice-78.pdf", ["contentType"] = "application/pdf",
                ["contentBytes"] = Convert.ToBase64String("%PDF-1.4 invoice 78"u8.ToArray()),
            }),
        });
        var context = new ApplicationContext(_connector.Services.CreateScope().ServiceProvider);
        var import = _connector.Action<IRoutingImportDocuments>("ImportDocuments");
        var connection = Settings.Of(_connector.Instance.SettingDefinitions, context);
        // SourceMailboxFolder is where messages are read from; MoveToMailboxFolder is where each
        // handled message is moved.
        var settings = Settings.Of(import.SettingDefinitions, context, ("SourceMailboxFolder", inbox.Id), ("MoveToMailboxFolder", processed.Id));

        // The "*.pdf" pattern selects attachments by name, and the files are written into _folder.
        var result = await import.ImportDocumentsAsync(context, connection, settings, ["*.pdf"], [], _folder);

        Assert.True(result.Result == ActionProviderResult.Accepted, result.ErrorMessage + context.Log + string.Join("; ", context.UserErrors));
        // The temp folder holds no PDF before the import, so exactly one PDF there means exactly
        // one attachment was saved.
        Assert.Equal("%PDF-1.4 invoice 78", File.ReadAllText(Assert.Single(Directory.GetFiles(_folder, "*.pdf"))));
        var moved = Assert.Single(_server.Messages);
        // The server still holds only that message, now in Processed and marked as read.
        Assert.Equal((processed.Id, true), (moved.FolderId, (bool?)moved.Json["isRead"]));
    }
}
