using System.Threading.Tasks;
using PriraTor.WebApps.Account;

namespace PriraTor.WebApps.Indexing.Notifications.Digest
{
    /// <summary>
    ///     Generates and sends digest emails
    /// </summary>
    public interface IDigestEmailService
    {
        /// <summary>
        /// Sends one digest email to a single user with their digest data.
        /// </summary>
        Task SendDigestEmail(IProfile user, UserDigest digestInfo);
    }
}
