/*
 * Wraps one MailKit SMTP client per connection. Connect must succeed before SendEmail: it opens
 * the socket, authenticates, and records the user name as the sender address that SendEmail falls
 * back on. Both methods catch every exception, log it, and report failure through a false return
 * plus an error message. Dispose sends QUIT when still connected and then releases the MailKit
 * client.
 */
using MailKit.Security;
using MimeKit;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.Smtp.Library;

/// <summary>
/// One connection to an SMTP server (MailKit), opened and authenticated by Connect as the
/// connection settings say, sending the connector's Email messages until disposed.
/// </summary>
internal sealed class SmtpClient : IDisposable
{
	private readonly ILogger _logger;
	private readonly MailKit.Net.Smtp.SmtpClient _client = new();
	private string _senderAddress = string.Empty;

	public SmtpClient(ILogger logger)
	{
		_logger = logger;
	}

	public bool Connect(ConnectionSettings settings, out string error_message)
	{
		try
		{
			// Explicit TLS upgrades a plain connection through STARTTLS, and implicit TLS encrypts
			// from the first byte. Any other value connects without TLS.
			var socket_options = settings.SecurityType switch
			{
				SecurityTypes.ExplicitSslTls => SecureSocketOptions.StartTls,
				SecurityTypes.ImplicitSslTls => SecureSocketOptions.SslOnConnect,
				_ => SecureSocketOptions.None
			};

			_logger.LogInformation($"Connecting to SMTP server {settings.Server}:{settings.Port} ({settings.SecurityType})");
			_client.Connect(settings.Server, settings.Port, socket_options);

			var credential = new System.Net.NetworkCredential(settings.Username, settings.Password);
			// AutoDetect lets MailKit choose from the mechanisms the server advertises, while the
			// other cases force one SASL mechanism. A value not listed here skips authentication,
			// as None does.
			switch (settings.AuthMethod)
			{
				case AuthenticationMethods.None:
					break;
				case AuthenticationMethods.AutoDetect:
					_client.Authenticate(credential);
					break;
				case AuthenticationMethods.Login:
					_client.Authenticate(new SaslMechanismLogin(credential));
					break;
				case AuthenticationMethods.Plain:
					_client.Authenticate(new SaslMechanismPlain(credential));
					break;
				case AuthenticationMethods.CramMD5:
					_client.Authenticate(new SaslMechanismCramMd5(credential));
					break;
				case AuthenticationMethods.Ntlm:
					_client.Authenticate(new SaslMechanismNtlm(credential));
					break;
			}

			// The sender address is recorded only after connecting and authenticating succeeded.
			_senderAddress = settings.Username ?? string.Empty;
			error_message = string.Empty;
			return true;
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, ex.ToString());
			error_message = $"Unable to connect to SMTP server '{settings.Server}': {ex.Message}";
			return false;
		}
	}

	public bool SendEmail(Email email, out string error_message)
	{
		try
		{
			var message = new MimeMessage();

			// The sender field may be a full address ("Accounts <ap@example.com>") or a display
			// name only, which is then shown for the account's own address.
			var from = MailboxAddress.TryParse(email.SenderName ?? string.Empty, out var from_address) && from_address.Address.Contains('@')
				? from_address
				: new MailboxAddress(email.SenderName ?? string.Empty, _senderAddress);
			message.From.Add(from);

			// Reply-To may list several addresses. Malformed text makes Parse throw, which fails
			// the whole send through the catch.
			if (!string.IsNullOrWhiteSpace(email.ReplyTo))
				message.ReplyTo.AddRange(InternetAddressList.Parse(email.ReplyTo));

			// Each recipient must parse as one mailbox address; a single bad entry fails the whole
			// send.
			message.To.AddRange(email.ToAddresses.Select(MailboxAddress.Parse));
			message.Cc.AddRange(email.CcAddresses.Select(MailboxAddress.Parse));
			message.Bcc.AddRange(email.BccAddresses.Select(MailboxAddress.Parse));
			message.Subject = email.SubjectText ?? string.Empty;

			// The read receipt is requested to the same address the message is sent from.
			if (email.ReturnReceipt)
				message.Headers.Add(HeaderId.DispositionNotificationTo, from.ToString());

			var body = new BodyBuilder();
			if (email.SendBodyAsHtml)
				body.HtmlBody = email.BodyText;
			else
				body.TextBody = email.BodyText ?? string.Empty;

			// Each attachment is read from its file path, so a missing file throws and the send
			// fails.
			foreach (var attachment_path in email.AttachmentPaths)
				body.Attachments.Add(attachment_path);

			message.Body = body.ToMessageBody();

			_client.Send(message);

			error_message = string.Empty;
			return true;
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, ex.ToString());
			error_message = $"Unable to send email: {ex.Message}";
			return false;
		}
	}

	public void Dispose()
	{
		// Disconnect(true) sends QUIT to the server before the socket closes.
		if (_client.IsConnected)
			_client.Disconnect(true);

		_client.Dispose();
	}
}
