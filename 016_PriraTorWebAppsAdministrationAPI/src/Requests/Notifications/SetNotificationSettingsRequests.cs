// Written for the build: the notification settings requests that AdministrationNotificationsController sends
// (not shipped).
using PriraTor.WebApps.Administration.API.Models.Notifications;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Notifications;

/// <summary>Stores the SMTP part of the notification settings.</summary>
public class SetSmtpSettingsRequest : IRequest
{
    public SetSmtpSettingsRequest(AdminNotificationsSettings settings) => Settings = settings;

    public AdminNotificationsSettings Settings { get; }
}

/// <summary>Stores the reminder and digest part of the notification settings; answers the stored settings.</summary>
public class SetReminderSettingsRequest : IRequest<AdminNotificationsSettings>
{
    public SetReminderSettingsRequest(AdminNotificationsSettings settings) => Settings = settings;

    public AdminNotificationsSettings Settings { get; }
}
