// Written for the build: the first commit calls this dialog (a job's email output when the mail is not sent
// automatically) but does not ship it. The plainest form its caller needs: To, CC, Subject and message boxes, the
// job's output files listed as attachments, and Send, which sends the mail through the configured SMTP server (OK when
// it went), or Cancel.
using System.Drawing;
using Microsoft.Extensions.Logging;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Email;
using PriraTor.Desktop.Logging;
using PriraTor.Desktop.UI.WinForms;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs.UI.WinForms;

internal class SendEmail_Form : FenveTia
{
    /// <summary>
    /// Full paths: the list box shows only file names, but every path here is passed to the SMTP
    /// message.
    /// </summary>
    private readonly IReadOnlyList<string> _attachmentPaths;
    private readonly IEventNotifier _eventNotifier;
    private readonly TextBox To_TextBox = new() { Left = 90, Top = 12, Width = 420 };
    private readonly TextBox CC_TextBox = new() { Left = 90, Top = 42, Width = 420 };
    private readonly TextBox Subject_TextBox = new() { Left = 90, Top = 72, Width = 420 };
    private readonly TextBox Body_TextBox = new() { Left = 12, Top = 104, Width = 498, Height = 180, Multiline = true, ScrollBars = ScrollBars.Vertical };
    private readonly ListBox Attachments_ListBox = new() { Left = 12, Top = 310, Width = 498, Height = 80 };

    public SendEmail_Form(AppContext app_context, IReadOnlyList<string> attachment_paths, IEventNotifier event_notifier, ILogger logger) : base(app_context, logger)
    {
        // A null list becomes empty, so listing and sending need no null checks.
        _attachmentPaths = attachment_paths ?? [];
        _eventNotifier = event_notifier;
        Text = "Send Email";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        ClientSize = new Size(522, 435);

        // Send has no DialogResult, so clicking it doesn't close the form; Send closes it only
        // after a successful send. Cancel's DialogResult ends the modal dialog with Cancel, and
        // CancelButton makes Escape press it.
        var send_button = new Button { Text = "&Send", Left = 354, Top = 400 };
        var cancel_button = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 435, Top = 400 };
        send_button.Click += (_, _) => Send();
        Controls.AddRange([
            new Label { Text = "To:", Left = 12, Top = 15, AutoSize = true }, To_TextBox,
            new Label { Text = "CC:", Left = 12, Top = 45, AutoSize = true }, CC_TextBox,
            new Label { Text = "Subject:", Left = 12, Top = 75, AutoSize = true }, Subject_TextBox,
            Body_TextBox,
            new Label { Text = "Attachments:", Left = 12, Top = 292, AutoSize = true }, Attachments_ListBox,
            send_button, cancel_button]);
        CancelButton = cancel_button;
    }

    public DialogResult ShowSendEmailDialog(IWin32Window owner)
    {
        // Items are appended on each call, not replaced; only the file name of each path is shown.
        Attachments_ListBox.Items.AddRange(_attachmentPaths.Select(Path.GetFileName).Cast<object>().ToArray());
        return ShowDialog(owner);
    }

    private void Send()
    {
        // Only a blank To stops the send here; no address format check is made.
        if (string.IsNullOrWhiteSpace(To_TextBox.Text))
        {
            LoggingNotification.LogWarningAndShowUser("Please enter at least one address to send to.", "Send Email");
            return;
        }

        var app_config = _appContext.AppConfig;
        // Settings are read from the app config on every send; a missing host, login, password,
        // sender name or reply address becomes an empty string.
        var options = new SmtpConnectionOptions(app_config.SmtpHost ?? string.Empty, app_config.SmtpPort, app_config.SmtpLogin ?? string.Empty,
            app_config.SmtpPassword?.Value ?? string.Empty, app_config.SmtpSecurityType, app_config.SmtpAuthMethod, app_config.SmtpTimeoutSeconds, app_config.SmtpMaxRetryAttempts);
        // To and CC are trimmed; Subject and body are passed as typed.
        var email = new SmtpEmail(app_config.SmtpSendersName ?? string.Empty, app_config.SmtpReplyAddress ?? string.Empty, app_config.SmtpReturnReceipt,
            To_TextBox.Text.Trim(), CC_TextBox.Text.Trim(), string.Empty, Subject_TextBox.Text, false, Body_TextBox.Text, _attachmentPaths);

        var result = SmtpConnection.SendEmailWithDisplay(options, email, _eventNotifier, _logger);
        if (result.IsSuccess)
        {
            // OK is set only when the send succeeded, then the form closes.
            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            // On failure the dialog stays open with the typed text, so the user can send again;
            // only the first error's message is shown.
            LoggingNotification.LogWarningAndShowUser("The email was not sent: " + result.Errors.First().Message, "Send Email");
        }
    }
}
