// Written for the build: the handler of SendTestNotificationRequest (not shipped): the mail sender's test e-mail
// (088) to the given test address, over the SMTP settings in the request, which need not be saved yet; a blank
// password stands for the stored one. A failure to send is answered, not thrown.
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using PriraTor.WebApps.Util.Smtp;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Notifications.Handlers;

public class SendTestNotificationRequestHandler : IRequestHandler<SendTestNotificationRequest, SendTestNotificationResponse>
{
    private readonly ISmtpService _smtpService;
    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryption;

    public SendTestNotificationRequestHandler(ISmtpService smtpService, SettingsManager settingsManager, IEncryptionHelper encryption)
    {
        _smtpService = smtpService;
        _settingsManager = settingsManager;
        _encryption = encryption;
    }

    public async Task<SendTestNotificationResponse> Handle(SendTestNotificationRequest request, CancellationToken cancellationToken)
    {
        var model = request.Settings;
        if (string.IsNullOrWhiteSpace(model?.TestEmailAddress))
            return new SendTestNotificationResponse { Success = false, Message = "No test e-mail address was given" };

        var stored = _settingsManager.Cached.NotificationSettings;
        // SendTestEmail takes the password in plain text.
        var password = !string.IsNullOrWhiteSpace(model.SmtpPassword)
            ? model.SmtpPassword
            : string.IsNullOrEmpty(stored.SmtpPassword) ? null : _encryption.Decrypt(stored.SmtpPassword);
        var settings = new NotificationSettings
        {
            SmtpHostName = model.SmtpHostName,
            SmtpPort = model.SmtpPort.ToString(System.Globalization.CultureInfo.InvariantCulture),
            SmtpSecurity = model.SmtpSecurity,
            SmtpUsername = model.SmtpUsername,
            SmtpPassword = password,
            SmtpFromAdddress = model.SmtpFromAdddress,
            SmtpFromName = model.SmtpFromName,
            IgnoreSslErrors = model.IgnoreSslErrors,
            EmailUrl = model.EmailUrl
        };

        try
        {
            var sent = await _smtpService.SendTestEmail(model.TestEmailAddress, settings);
            return new SendTestNotificationResponse
            {
                Success = sent,
                Message = sent ? $"A test e-mail was sent to {model.TestEmailAddress}" : "The test e-mail was not sent"
            };
        }
        catch (Exception e)
        {
            return new SendTestNotificationResponse { Success = false, Message = e.Message };
        }
    }
}
