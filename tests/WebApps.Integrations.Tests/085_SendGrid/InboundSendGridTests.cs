/*
 * Runs the inbound controller without a server. Each request is a hand-built HTTP context whose
 * form already holds a raw message and a recipient. The controller gets a recording mail service
 * and a settings manager kept in a temporary folder, and the token passed to Inbound is checked
 * against the token and enabled flag in that manager's cached settings. The recorded messages let
 * the tests compare the summary and the exact bytes, or prove that nothing arrived.
 */
using System.IO.Abstractions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.SMTP;
using PriraTor.WebApps.SMTP.SendGrid.Controllers;

namespace WebApps.Integrations.Tests.SendGrid;

/// <summary>
/// 085: a message SendGrid's Inbound Parse posts to the web app (the raw MIME in the form's "email" field, the
/// settings' token in the URL) is handed to the mail service with its summary; a wrong token or a disabled
/// endpoint is answered as missing and hands nothing on.
/// </summary>
public class InboundSendGridTests : IDisposable
{
    /// <summary>
    /// Stands in for the mail service. Only ReceivedMessage does anything: it copies the body into
    /// memory so it can still be compared after the controller's call ends. The processing methods
    /// complete at once.
    /// </summary>
    private sealed class RecordingMailService : IMailService
    {
        public List<(MessageSummary Summary, byte[] Content)> Received { get; } = new();

        public async Task<Guid> ReceivedMessage(IIncomingMessage message, CancellationToken cancellationToken = default)
        {
            var content = new MemoryStream();
            await message.ReadAsync(content);
            Received.Add((message.Summary, content.ToArray()));
            return Guid.NewGuid();
        }

        public Task ProcessAllPending(CancellationToken cancellationToken = default, ProcessInclusion inclusion = default) => Task.CompletedTask;

        public Task ProcessPending(Guid messageId, CancellationToken cancellationToken = default, ProcessInclusion inclusion = default) => Task.CompletedTask;
    }

    private const string Mime = "From: sender@example.com\r\nTo: inbox@example.com\r\nSubject: Invoice 42\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\nPlease find the invoice.\r\n";

    private readonly string _folder = Directory.CreateTempSubdirectory("sendgrid").FullName;
    private readonly RecordingMailService _mail = new();
    private readonly SettingsManager _settings;
    private readonly Guid _token = Guid.NewGuid();

    public InboundSendGridTests()
    {
        _settings = new SettingsManager(Path.Combine(_folder, "settings.xml"), Path.Combine(_folder, "backup"), new FileSystem(), null!);
        // The endpoint starts enabled with the class's token, and the refusal test turns the flag
        // off on these same cached settings.
        _settings.Cached.SMTPSettings.SendGridEnabled = true;
        _settings.Cached.SMTPSettings.SendGridToken = _token;
    }

    public void Dispose() => Directory.Delete(_folder, true);

    private InboundSendGridController controller()
    {
        var context = new DefaultHttpContext();
        // The form content type makes the request count as a form post, and the form is assigned
        // directly, so nothing is parsed from a body.
        context.Request.ContentType = "multipart/form-data; boundary=x";
        context.Request.Form = new FormCollection(new Dictionary<string, StringValues> { ["email"] = Mime, ["to"] = "inbox@example.com" });
        return new InboundSendGridController(_mail, _settings) { ControllerContext = new ControllerContext { HttpContext = context } };
    }

    [Fact]
    public async Task A_posted_message_reaches_the_mail_service()
    {
        var result = await controller().Inbound(_token, default);

        Assert.IsType<OkResult>(result);
        var (summary, content) = Assert.Single(_mail.Received);
        Assert.Equal("Invoice 42", summary.Subject);
        Assert.Contains("inbox@example.com", summary.To);
        // Decoded as UTF-8, the content handed on must equal the posted field exactly, CRLF line
        // endings included.
        Assert.Equal(Mime, System.Text.Encoding.UTF8.GetString(content));
    }

    [Fact]
    public async Task A_wrong_token_or_a_disabled_endpoint_is_refused()
    {
        // A random token with the endpoint enabled tests only the token check. The next call uses
        // the right token with the endpoint disabled, which tests only the flag.
        Assert.IsType<NotFoundResult>(await controller().Inbound(Guid.NewGuid(), default));
        _settings.Cached.SMTPSettings.SendGridEnabled = false;
        Assert.IsType<NotFoundResult>(await controller().Inbound(_token, default));
        Assert.Empty(_mail.Received);
    }
}
