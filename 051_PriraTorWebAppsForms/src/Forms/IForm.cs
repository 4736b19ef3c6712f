/*
 * A stored form instance: its id, page, editable metadata, attachments, and created and modified
 * timestamps.
 */
namespace PriraTor.WebApps.Forms.Forms;

using Metadata;

public interface IForm
{
    Guid Id { get; }

    string PageId { get; }

    IMetadataCollection Metadata { get; set; }

    IFormAttachmentCollection Attachments { get; }

    DateTimeOffset Created { get; set; }

    DateTimeOffset Modified { get; set; }
}
