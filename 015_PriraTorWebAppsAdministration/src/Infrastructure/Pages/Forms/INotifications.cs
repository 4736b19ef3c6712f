namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    /// <summary>
    /// Notification options for forms.
    /// </summary>
    public interface INotifications
    {
        bool EnableReviewNotifications { get; }

        // Each forms notification's body: set content, an e-mail template, or the e-mail settings'
        // default (the forms notifier reads them; the legacy forms page holds them).
        System.Guid? DispatchEmailTemplateId { get; }
        PriraTor.WebApps.Administration.Pages.Shared.EmailBodyType DispatchBodyType { get; }
        System.Guid? FormAccessEmailTemplateId { get; }
        PriraTor.WebApps.Administration.Pages.Shared.EmailBodyType FormAccessBodyType { get; }
        System.Guid? RejectionEmailTemplateId { get; }
        PriraTor.WebApps.Administration.Pages.Shared.EmailBodyType RejectionBodyType { get; }
        System.Guid? ReviewEmailTemplateId { get; }
        PriraTor.WebApps.Administration.Pages.Shared.EmailBodyType ReviewBodyType { get; }
        System.Guid? VerificationEmailTemplateId { get; }
        PriraTor.WebApps.Administration.Pages.Shared.EmailBodyType VerificationBodyType { get; }
    }
}
