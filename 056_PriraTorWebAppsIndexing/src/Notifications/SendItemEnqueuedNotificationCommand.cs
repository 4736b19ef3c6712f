/*
 * An internal class with only an empty parameterless constructor; it holds no state and defines no
 * other members.
 */
using System.Net.Http;
using PriraTor.WebApps.Indexing.Domain.Enums;
using PriraTor.WebApps.Indexing.Notifications.ItemEnqueued;
using PriraTor.WebApps.Indexing.Queues;
using PriraTor.WebApps.Indexing.ReadModel;
using MediatR;

namespace PriraTor.WebApps.Indexing.Notifications
{
    internal class SendItemEnqueuedNotificationCommand
    {
        public SendItemEnqueuedNotificationCommand()
        {
        }
    }
}
