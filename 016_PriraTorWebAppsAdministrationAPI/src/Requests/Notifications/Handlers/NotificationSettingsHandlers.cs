// Written for the build: the handlers of the notification settings requests (not shipped), over the stored
// NotificationSettings. The SMTP password is stored encrypted (the mail sender, 088, decrypts it) and is never
// read back: a blank password on save keeps the stored one. Times travel as short times ("09:30").
using System.Globalization;
using PriraTor.WebApps.Administration.API.Models.Notifications;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Administration.Infrastructure.Models;
using PriraTor.WebApps.Encryption;
using MediatR;
using NodaTime;
using NodaTime.Text;

namespace PriraTor.WebApps.Administration.API.Requests.Notifications.Handlers;

/// <summary>
/// One class serves three requests over the same cached NotificationSettings object: reading it,
/// saving its SMTP fields and saving its reminder fields. Each save touches only its own group of
/// fields.
/// </summary>
internal class NotificationSettingsHandlers :
    IRequestHandler<GetNotificationsSettingsRequest, AdminNotificationsSettings>,
    IRequestHandler<SetSmtpSettingsRequest>,
    IRequestHandler<SetReminderSettingsRequest, AdminNotificationsSettings>
{
    /// <summary>
    /// Invariant 24-hour hours and minutes. The same pattern formats stored times and parses
    /// incoming ones, so a value read out and sent back parses unchanged.
    /// </summary>
    private static readonly LocalTimePattern TimePattern = LocalTimePattern.CreateWithInvariantCulture("HH:mm");

    private readonly SettingsManager _settingsManager;
    private readonly IEncryptionHelper _encryption;

    public NotificationSettingsHandlers(SettingsManager settingsManager, IEncryptionHelper encryption)
    {
        _settingsManager = settingsManager;
        _encryption = encryption;
    }

    /// <summary>
    /// Returns the settings manager's cached object itself, not a copy. The setters below change it
    /// in place before Save(true) persists it, so anything reading Cached sees the new values from
    /// the moment they are assigned.
    /// </summary>
    private NotificationSettings stored => _settingsManager.Cached.NotificationSettings;

    public Task<AdminNotificationsSettings> Handle(GetNotificationsSettingsRequest request, CancellationToken cancellationToken)
    {
        var settings = stored;
        // SmtpPort is stored as text; a null or non-integer value reads back as 0. Null day lists
        // come back as empty arrays.
        return Task.FromResult(new AdminNotificationsSettings
        {
            SmtpHostName = settings.SmtpHostName,
            SmtpPort = int.TryParse(settings.SmtpPort, NumberStyles.Integer, CultureInfo.InvariantCulture, out var port) ? port : 0,
            SmtpSecurity = settings.SmtpSecurity,
            SmtpUsername = settings.SmtpUsername,
            SmtpFromAdddress = settings.SmtpFromAdddress,
            SmtpFromName = settings.SmtpFromName,
            IgnoreSslErrors = settings.IgnoreSslErrors,
            EmailUrl = settings.EmailUrl,
            CheckPendingInterval = settings.CheckPendingInterval,
            CheckRejectedInterval = settings.CheckRejectedInterval,
            TemplateDirectory = settings.TemplateDirectory,
            ReminderTime = TimePattern.Format(settings.RemindTime),
            ReminderDays = settings.RemindDays ?? [],
            DigestTime = TimePattern.Format(settings.DigestTime),
            DigestDays = settings.DigestDays ?? [],
            NotificationsEnabled = settings.NotificationsEnabled,
            RemindersEnabled = settings.RemindersEnabled,
            DigestEnabled = settings.DigestEnabled,
            RiaNotificationsEnabled = settings.RiaNotificationsEnabled,
            DfaNotificationsEnabled = settings.DfaNotificationsEnabled,
            IntraySummaryTime = TimePattern.Format(settings.IntraySummaryTime),
            IntraySummaryDays = settings.IntraySummaryDays ?? [],
            IntraySummaryEnabled = settings.IntraySummaryEnabled
        });
    }

    public async Task Handle(SetSmtpSettingsRequest request, CancellationToken cancellationToken)
    {
        var model = request.Settings;
        var settings = stored;
        settings.SmtpHostName = model.SmtpHostName;
        // Written with the invariant culture so the parse in the getter reads it back.
        settings.SmtpPort = model.SmtpPort.ToString(CultureInfo.InvariantCulture);
        settings.SmtpSecurity = model.SmtpSecurity;
        settings.SmtpUsername = model.SmtpUsername;
        // A whitespace-only password counts as blank here.
        if (!string.IsNullOrWhiteSpace(model.SmtpPassword))
            settings.SmtpPassword = _encryption.Encrypt(model.SmtpPassword);
        settings.SmtpFromAdddress = model.SmtpFromAdddress;
        settings.SmtpFromName = model.SmtpFromName;
        settings.IgnoreSslErrors = model.IgnoreSslErrors;
        settings.EmailUrl = model.EmailUrl;
        settings.TemplateDirectory = model.TemplateDirectory;
        await _settingsManager.Save(true);
    }

    /// <summary>
    /// A time that doesn't read as a short time keeps the stored one.
    /// </summary>
    public async Task<AdminNotificationsSettings> Handle(SetReminderSettingsRequest request, CancellationToken cancellationToken)
    {
        var model = request.Settings;
        var settings = stored;
        settings.CheckPendingInterval = model.CheckPendingInterval;
        settings.CheckRejectedInterval = model.CheckRejectedInterval;
        // Each time falls back to its own stored value, not to a default. Sending "25:00" as
        // ReminderTime leaves RemindTime as it was.
        settings.RemindTime = time(model.ReminderTime, settings.RemindTime);
        // Unlike the times, a null day list does not keep the stored days; it clears them to an
        // empty list.
        settings.RemindDays = model.ReminderDays ?? [];
        settings.DigestTime = time(model.DigestTime, settings.DigestTime);
        settings.DigestDays = model.DigestDays ?? [];
        settings.NotificationsEnabled = model.NotificationsEnabled;
        settings.RemindersEnabled = model.RemindersEnabled;
        settings.DigestEnabled = model.DigestEnabled;
        settings.RiaNotificationsEnabled = model.RiaNotificationsEnabled;
        settings.DfaNotificationsEnabled = model.DfaNotificationsEnabled;
        settings.IntraySummaryTime = time(model.IntraySummaryTime, settings.IntraySummaryTime);
        settings.IntraySummaryDays = model.IntraySummaryDays ?? [];
        settings.IntraySummaryEnabled = model.IntraySummaryEnabled;
        await _settingsManager.Save(true);
        // Re-reads through the getter, so the caller sees exactly what was kept, including any
        // times that failed to parse.
        return await Handle(new GetNotificationsSettingsRequest(), cancellationToken);
    }

    /// <summary>
    /// Blank or unparsable input returns current. The value is trimmed first, so " 18:45 " becomes
    /// 18:45.
    /// </summary>
    private static LocalTime time(string? value, LocalTime current)
    {
        if (string.IsNullOrWhiteSpace(value))
            return current;
        var parsed = TimePattern.Parse(value.Trim());
        return parsed.Success ? parsed.Value : current;
    }
}
