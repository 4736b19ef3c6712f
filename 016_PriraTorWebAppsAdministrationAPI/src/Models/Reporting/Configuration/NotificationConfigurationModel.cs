/*
 * Email settings for a report: recipient lists, subject and body text, an optional template id and
 * a body type.
 */
#nullable enable
using System;
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;
using PriraTor.WebApps.Administration.Pages.Shared;

namespace PriraTor.WebApps.Administration.API.Models.Reporting.Configuration
{
    public class NotificationConfigurationModel
    {
        public string? To { get; set; }

        public string? Cc { get; set; }

        public string? Bcc { get; set; }

        public string? Subject { get; set; }

        public string? Body { get; set; }

        /// <summary>
        /// Attachments are included unless the caller sets this to false.
        /// </summary>
        public bool IncludeAttachment { get; set; } = true;

        public Guid? EmailTemplateId { get; set; }

        public EmailBodyType BodyType { get; set; }
    }
}
