/*
 * Emails a job's output files and reports the outcome as a SendEmailResult. Blank attachment paths
 * are dropped first. With auto-send on, the mail goes out through SMTP settings from the app
 * configuration or through Simple MAPI, chosen by the job's client type. Otherwise a send-email
 * form is shown, and its dialog result decides between success and user cancellation. Any
 * exception is logged and turned into a failed result that carries the exception message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.Configuration.Models;
using PriraTor.Core.Email;
using PriraTor.Desktop.Jobs.UI.WinForms;
using System.Windows.Forms;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Desktop.Jobs;

internal class SendJobEmail
{
    internal static SendEmailResult SendEmails(JobConfiguration job, AppContext app_context, IReadOnlyList<string> attachment_paths, IWin32Window owner, IEventNotifier event_notifier, ILogger logger)
    {
        SendEmailResult? result = null;
        
        try
        {
            attachment_paths = attachment_paths.Where(path => !string.IsNullOrWhiteSpace(path)).ToArray();
            
            if (job.AutoSendEmail)
            {
                // An Outlook setting is rewritten on the job configuration itself. The switch
                // below, and any later use of the same configuration, therefore see SMTP.
                if (job.EmailClientType == EmailClientTypes.Outlook)
                {
                    logger.LogWarning("Outlook client type is no longer support, using SMTP instead");
                    job.EmailClientType = EmailClientTypes.Smtp;
                }

                switch (job.EmailClientType)
                {
                    // Any client type without its own case also falls through to SMTP.
                    case EmailClientTypes.Smtp:
                    default:
                        var app_config = app_context.AppConfig;
                        
                        // Null SMTP settings become empty strings, and a missing password Value
                        // does the same.
                        SmtpConnectionOptions smtp_options = new(app_config.SmtpHost ?? string.Empty, app_config.SmtpPort, app_config.SmtpLogin ?? string.Empty, app_config.SmtpPassword?.Value ?? string.Empty, app_config.SmtpSecurityType, app_config.SmtpAuthMethod, app_config.SmtpTimeoutSeconds, app_config.SmtpMaxRetryAttempts);
                        SmtpEmail email = new(app_config.SmtpSendersName ?? string.Empty, app_config.SmtpReplyAddress ?? string.Empty, app_config.SmtpReturnReceipt, job.EmailTo ?? string.Empty, job.EmailCC ?? string.Empty, string.Empty, job.EmailSubject ?? string.Empty, false, job.EmailBody ?? string.Empty, attachment_paths ?? []);

                        // SuppressProfileMessages selects SendEmail over SendEmailWithDisplay.
                        var smtp_result = job.SuppressProfileMessages
                            ? SmtpConnection.SendEmail(smtp_options, email, event_notifier, logger)
                            : SmtpConnection.SendEmailWithDisplay(smtp_options, email, event_notifier, logger);
                        
                        // When the send failed, only the first error's message is reported.
                        var error_message = smtp_result.IsFailed
                            ? smtp_result.Errors.First().Message
                            : string.Empty;

                        result = new SendEmailResult { Success = smtp_result.IsSuccess , ErrorMessage = error_message };
                        break;
                    
                    case EmailClientTypes.SimpleMapi:

                        // Recipients are trimmed and then split on semicolons. For example, "a;b"
                        // gives two entries, while an empty field gives one empty entry.
                        string[] to_addresses = (job.EmailTo?.Trim() ?? string.Empty).Split(';');
                        string[] cc_addresses = (job.EmailCC?.Trim() ?? string.Empty).Split(';');
                        // A null owner window passes a zero handle.
                        var simple_mapi_success = SimpleMapiUtil.SendMail(owner?.Handle ?? IntPtr.Zero,
                            to_addresses,
                            cc_addresses,
                            job.EmailSubject ?? string.Empty,
                            job.EmailBody ?? string.Empty,
                            attachment_paths?.ToArray(),
                            job.EmailReturnReceipt,
                            out var cancelled,
                            out var simple_mapi_error_message,
                            logger);

                        result = new SendEmailResult { Success = simple_mapi_success, UserCancelled = cancelled, ErrorMessage = simple_mapi_error_message };
                        break;
                }
            }
            else
            {
                using var send_email_form = new SendEmail_Form(app_context, attachment_paths, event_notifier, logger);
                if (send_email_form.ShowSendEmailDialog(owner) == DialogResult.OK)
                {
                    result = new SendEmailResult { Success = true };
                }
                else
                {
                    result = new SendEmailResult { Success = false, UserCancelled = true };
                }
            }
        }
        catch (Exception ex)
        {
            logger.LogError("{ex}", ex);
            result = new SendEmailResult { Success = false, ErrorMessage = ex.Message };
        }

        // Every path through the switch, the form branch and the catch assigns result, so it is
        // not null here.
        return result;
    }
}
