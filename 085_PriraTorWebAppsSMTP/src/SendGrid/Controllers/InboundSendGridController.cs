// Written for the build: the SendGrid Inbound Parse endpoint that 089's SmtpModule names (its assembly holds the
// SMTP handlers) and that SmtpProcessorJob serves when the SMTP settings enable SendGrid. SendGrid posts each
// message as a form with the full MIME message in its "email" field (the "send raw" option); the URL carries the
// settings' SendGrid token. The message goes to the mail service as the SMTP listener hands on what it receives.
using MimeKit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using PriraTor.WebApps.Administration.Infrastructure;

namespace PriraTor.WebApps.SMTP.SendGrid.Controllers;

[AllowAnonymous]
[Route("api/smtp/sendgrid")]
public class InboundSendGridController : Controller
{
    private readonly IMailService _mailService;
    private readonly SettingsManager _settings;

    public InboundSendGridController(IMailService mailService, SettingsManager settings)
    {
        _mailService = mailService;
        _settings = settings;
    }

    [HttpPost("inbound/{token}")]
    public async Task<IActionResult> Inbound(Guid token, CancellationToken cancellationToken)
    {
        var settings = _settings.Cached.SMTPSettings;
        // A disabled endpoint and a wrong token look the same to the caller.
        if (settings is null || !settings.SendGridEnabled || settings.SendGridToken != token)
            return NotFound();

        if (!Request.HasFormContentType)
            return BadRequest();

        var form = await Request.ReadFormAsync(cancellationToken);
        var raw = form["email"].ToString();
        if (string.IsNullOrEmpty(raw))
            return BadRequest("The raw MIME message (\"email\") is required");

        var content = System.Text.Encoding.UTF8.GetBytes(raw);
        MimeMessage mime;
        using (var stream = new MemoryStream(content, false))
        {
            mime = await new PriraTor.WebApps.SMTP.Mime.MimeReader().Read(stream, cancellationToken);
        }

        var summary = new MessageSummaryFactory().FromMime(mime);
        summary.Host = HttpContext.Connection.RemoteIpAddress?.ToString();
        await _mailService.ReceivedMessage(new IncomingMessage(summary, content), cancellationToken);
        return Ok();
    }

    private class IncomingMessage : IIncomingMessage
    {
        private readonly byte[] _content;

        public IncomingMessage(MessageSummary summary, byte[] content)
        {
            Summary = summary;
            _content = content;
        }

        public MessageSummary Summary { get; }

        public Task ReadAsync(Stream target) => target.WriteAsync(_content, 0, _content.Length);
    }
}
