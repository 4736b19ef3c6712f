namespace PriraTor.WebApps.Indexing.Notifications.IntraySummary
{
    /// <summary>
    ///     Manages the process of gathering information and dispatching Intray Summary emails
    /// </summary>
    public interface IIntraySummaryNotificationService
    {
        /// <summary>
        ///     Sends Intray Summary emails to eligible users
        /// </summary>
        Task SendIntraySummaryEmails();
    }
}
