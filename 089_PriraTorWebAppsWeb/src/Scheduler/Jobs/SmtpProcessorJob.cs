/*
 * Quartz job that keeps the built-in SMTP server running when SMTP is enabled, and hands pending
 * mail to the mail service. Settings come from the cached copy on every run, so changes take
 * effect on the next execution. Runs never overlap.
 */
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.SMTP;
using PriraTor.WebApps.SMTP.Infrastructure.SmtpServer;
using Microsoft.Extensions.Logging;
using Quartz;

namespace PriraTor.WebApps.Web.Scheduler.Jobs;

using Server = PriraTor.WebApps.SMTP.Infrastructure.SmtpServer.Server;
[DisallowConcurrentExecution]
class SmtpProcessorJob : IJob
{
    private readonly IMailService _mailService;
    private readonly ILogger _logger;
    private readonly SettingsManager _settings;
    private readonly Server _smtpServer;


    public SmtpProcessorJob(IMailService mailService,
        ILogger<SmtpProcessorJob> logger, SettingsManager settings, Server smtpServer)
    {
        _mailService = mailService;
        _logger = logger;
        _settings = settings;
        _smtpServer = smtpServer;
    }

    public async Task Execute(IJobExecutionContext context)
    {
        _logger.LogDebug("SmtpProcessorJob executing");

        if(_settings.Cached.SMTPSettings.Enabled)
        {

            try
            {
                if (!_smtpServer.IsRunning)
                {
                    _logger.LogInformation("Smtp Server doesn't look to be running, attempting to start");
                    // The start uses CancellationToken.None, so job cancellation cannot abort it.
                    // Any start failure is logged below, and processing of pending mail still goes
                    // ahead.
                    await _smtpServer.Start(CancellationToken.None);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error checking SMTP Server status");
            }

            _logger.LogDebug("SMTP Server is enabled so telling mail service to process pending items");
            await _mailService.ProcessAllPending(context.CancellationToken);
        }

        // This is checked separately from the SMTP switch, so SendGrid mail is processed even when
        // the built-in server is disabled.
        if (_settings.Cached.SMTPSettings.SendGridEnabled) 
        {
            _logger.LogDebug("Sendgrid emails are enabled. Processing pending");
            await _mailService.ProcessAllPending(context.CancellationToken);
        }
    }
}
