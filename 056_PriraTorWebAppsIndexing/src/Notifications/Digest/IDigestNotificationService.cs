using System.Threading.Tasks;

namespace PriraTor.WebApps.Indexing.Notifications.Digest
{
    /// <summary>
    ///     Manages the process of gathering information and dispatching digest emails
    /// </summary>
    public interface IDigestNotificationService
    {
        /// <summary>
        ///     Sends digest emails to all users
        /// </summary>
        Task SendDigestEmails();
    }
}
