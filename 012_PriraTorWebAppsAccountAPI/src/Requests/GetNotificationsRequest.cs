/*
 * Empty MediatR query answered with the current user's notifications as a list.
 */
using System.Collections.Generic;
using MediatR;
using PriraTor.WebApps.Account.API.Models.Notifications;

namespace PriraTor.WebApps.Account.API.Requests
{
    public class GetNotificationsRequest:IRequest<List<UserNotification>>
    {
    }
}
