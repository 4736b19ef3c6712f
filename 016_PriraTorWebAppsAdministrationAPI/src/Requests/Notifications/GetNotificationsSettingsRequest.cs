/*
 * Parameterless MediatR request whose handler replies with the admin notifications settings.
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Notifications;

namespace PriraTor.WebApps.Administration.API.Requests.Notifications;

public class GetNotificationsSettingsRequest : IRequest<AdminNotificationsSettings>
{
}
