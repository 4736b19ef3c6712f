using PriraTor.WebApps.Account;

namespace PriraTor.WebApps.Indexing.Notifications.IntraySummary
{
    /// <summary>
    ///     Generates and sends Intray Summary emails
    /// </summary>
    public interface IIntraySummaryEmailService
    {
        /// <summary>
        /// Sends one in-tray summary email to a single user with their summary data.
        /// </summary>
        Task SendIntraySummaryEmail(IProfile user, UserIntraySummary IntraySummaryInfo);
    }
}
