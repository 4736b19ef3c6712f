/*
 * Exposes a page's notification settings as INotifications, going back to the stored page each
 * time a property is read instead of copying values. If the page or its NotificationSettings is
 * null, every template id comes back null, every body type comes back as
 * EmailBodyType.EmailSettings and EnableReviewNotifications comes back false.
 */
using System;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms
{
    public class LegacyNotifications : INotifications
    {
        private readonly DFAPage _page;

        public LegacyNotifications(DFAPage page)
        {
            _page = page;
        }

        /// <summary>
        /// Review notifications stay off unless the settings exist and turn them on.
        /// </summary>
        public bool EnableReviewNotifications => _page?.NotificationSettings?.EnableReviewNotifications ?? false;

        public Guid? DispatchEmailTemplateId => _page?.NotificationSettings?.DispatchEmailTemplateId;

        /// <summary>
        /// Each body type falls back to EmailSettings when settings are missing, while template ids
        /// have no fallback and stay null.
        /// </summary>
        public EmailBodyType DispatchBodyType => _page?.NotificationSettings?.DispatchBodyType ?? EmailBodyType.EmailSettings;

        public Guid? FormAccessEmailTemplateId => _page?.NotificationSettings?.FormAccessEmailTemplateId;

        public EmailBodyType FormAccessBodyType => _page?.NotificationSettings?.FormAccessBodyType ?? EmailBodyType.EmailSettings;

        public Guid? RejectionEmailTemplateId => _page?.NotificationSettings?.RejectionEmailTemplateId;

        public EmailBodyType RejectionBodyType => _page?.NotificationSettings?.RejectionBodyType ?? EmailBodyType.EmailSettings;

        public Guid? ReviewEmailTemplateId => _page?.NotificationSettings?.ReviewEmailTemplateId;

        public EmailBodyType ReviewBodyType => _page?.NotificationSettings?.ReviewBodyType ?? EmailBodyType.EmailSettings;

        public Guid? VerificationEmailTemplateId => _page?.NotificationSettings?.VerificationEmailTemplateId;

        public EmailBodyType VerificationBodyType => _page?.NotificationSettings?.VerificationBodyType ?? EmailBodyType.EmailSettings;
    }
}
