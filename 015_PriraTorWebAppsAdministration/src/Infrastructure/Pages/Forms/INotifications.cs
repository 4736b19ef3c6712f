namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    /// <summary>
    /// Notification options for forms.
    /// </summary>
    public interface INotifications
    {
        bool EnableReviewNotifications { get; }
    }
}
