/*
 * Adapts the model AttachmentOutputItem to IAttachmentOutputItem by copying its attachment
 * settings when constructed.
 */
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Forms.OutputItems
{
    public class AttachmentItem : IAttachmentOutputItem
    {
        public string Name { get; set; }
        public bool AllAttachments { get; set; }
        public string AllAttachmentsName { get; set; }
        public bool AllAttachmentsMetadata { get; set; }
        public IEnumerable<AttachmentOutputItemConfiguration> Attachments { get; set; }

        /// <summary>
        /// Name is not read from the model and stays null until set; the flags and name are
        /// snapshots, Attachments refers to the model's own sequence, and a null model throws here.
        /// </summary>
        public AttachmentItem(Models.Pages.Forms.OutputItems.AttachmentOutputItem attachment)
        {
            this.AllAttachments = attachment.AllAttachments;
            this.AllAttachmentsMetadata = attachment.AllAttachmentsMetadata;
            this.AllAttachmentsName = attachment.AllAttachmentsName;
            this.Attachments = attachment.Attachments;
        }
    }
}
