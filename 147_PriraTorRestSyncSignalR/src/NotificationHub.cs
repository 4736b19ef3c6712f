// Missing from the shipped part: the hub that carries Notification to the connected pages. The
// service sends through IHubContext<NotificationHub>; clients only listen.
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace PriraTor.RestSync.SignalR
{
    public class NotificationHub : Hub
    {
        /// <summary>
        /// Name of the client method that receives a <see cref="Notification"/>.
        /// </summary>
        public const string ReceiveNotification = "ReceiveNotification";

        public const string Path = "/hubs/notifications";

        public static Task SendAsync(IHubContext<NotificationHub> hub, Severity severity, string message)
        {
            return hub.Clients.All.SendAsync(ReceiveNotification, new Notification { Severity = severity, Message = message });
        }
    }
}
