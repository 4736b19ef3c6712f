/*
 * Sends one plain email listing upload errors to the upload's error address, using the
 * application's SMTP settings and passing the event notifier to the send call. A failed send is
 * logged as a warning, and exceptions inside Execute are caught and logged rather than thrown.
 */
using PriraTor.Configuration.Models;

using Microsoft.Extensions.Logging;

using PriraTor.Uploads.Reporting;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Email;


namespace PriraTor.Core.Uploads.Reporting;


public class EmailErrorReporter : IErrorReporter
{
    private readonly ApplicationConfiguration _appConfig;
    private readonly UploadConfiguration _upload;
    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;


    /// <summary>
    /// Reports upload errors to email target options.
    /// </summary>
    internal EmailErrorReporter(ApplicationConfiguration app_config, UploadConfiguration upload, IEventNotifier event_notifier, ILogger logger)
    {
        _appConfig = app_config;
        _upload = upload;
        _eventNotifier = event_notifier;
        _logger = logger;
    }


    /// <summary>
    /// Sends the error report email.
    /// </summary>
    public void Execute(List<string> errors)
    {
        try
        {
            // The date uses local time in day-month-year form with dashes.
            var subject = $"Upload Error Report for {_upload.Name} - {DateTime.Now:dd-MM-yyyy}";
            // The body starts with the count, then gives one error per line; errors "A" and "B"
            // give "2 error(s)\nA\nB". An empty list still sends "0 error(s)" followed by a
            // newline.
            var body = $"{errors.Count} error(s)\n{string.Join("\n", errors)}";

            // Get the smtp connection settings.
            var connection_options = new SmtpConnectionOptions
                (
                    _appConfig.SmtpHost,
                    _appConfig.SmtpPort,
                    _appConfig.SmtpLogin,
                    (string)_appConfig.SmtpPassword,
                    _appConfig.SmtpSecurityType,
                    _appConfig.SmtpAuthMethod,
                    _appConfig.SmtpTimeoutSeconds,
                    _appConfig.SmtpMaxRetryAttempts
                );

            // Compile the email.
            var email = new SmtpEmail
                (
                    _appConfig.SmtpSendersName,
                    _appConfig.SmtpReplyAddress,
                    _appConfig.SmtpReturnReceipt,
                    _upload.ErrorEmailAddress,
                    string.Empty,
                    string.Empty,
                    subject,
                    false,
                    body,
                    []
                );
                    
            _logger.LogInformation("Sending Upload error report");

            // A failed result is only logged, and Execute returns normally either way.
            var email_result = SmtpConnection.SendEmail(connection_options, email, _eventNotifier, _logger);

            if (email_result.IsFailed)
            {
                _logger.LogWarning("Failed to send upload error email");
            }
        }
        catch (Exception ex)
        {
            // Catching every exception keeps a reporting failure from reaching the caller.
            _logger.LogError("{ex}", ex);
        }
    }
}
