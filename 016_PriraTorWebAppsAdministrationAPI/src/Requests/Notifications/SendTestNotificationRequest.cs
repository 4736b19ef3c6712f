/*
 * Request carrying notification settings to try out, plus the response type its handler returns
 * with a success flag and message.
 */
using MediatR;

using PriraTor.WebApps.Administration.API.Models.Notifications;

namespace PriraTor.WebApps.Administration.API.Requests.Notifications;

public class SendTestNotificationRequest(AdminNotificationsSettings settings) : IRequest<SendTestNotificationResponse>
{
    public AdminNotificationsSettings Settings { get; } = settings;
}

public class SendTestNotificationResponse
{
    public bool Success { get; set; }
    public string Message { get; set; }
}
