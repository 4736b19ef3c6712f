/*
 * Stage settings for mail: address fields as plain strings, subject, body, body type, optional
 * template id, output selection and naming.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages
{
    public class SmtpActionStage : CustomActionStage
    {
        public string To { get; set; }

        public string Cc { get; set; }

        public string Bcc { get; set; }

        public string From { get; set; }

        public string FromName { get; set; }

        public string ReplyTo { get; set; }

        public string Subject { get; set; }

        public OutputSelection Selection { get; set; }

        /// <summary>
        /// Both inclusion flags default to true, so XML without these elements still includes
        /// attachments and metadata.
        /// </summary>
        public bool IncludeAttachments { get; set; } = true;

        public bool IncludeMetadata { get; set; } = true;

        public string Body { get; set; }

        public UploadNamingSettings Naming { get; set; }
        public PriraTor.WebApps.Administration.Pages.Shared.EmailBodyType BodyType { get; set; }
        public Guid? EmailTemplateId { get; set; }
    }
}
