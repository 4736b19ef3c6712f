using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Notifications
{
    /// <summary>
    ///     Broadcast notifications to users
    /// </summary>
    public interface INotificationIssuer
    {
        /// <summary>
        ///     Dispatch pending notifications.
        /// </summary>
        /// <returns>Task.</returns>
        Task Dispatch();

        /// <summary>
        ///     Sends out the reminder notifications
        /// </summary>
        /// <returns>Task.</returns>
        Task SendReminders();
    }
}
