/*
 * Describes creating an attachment: the base class keeps the attachment id, and this adds a
 * temporary file id and an optional, settable name.
 */
namespace PriraTor.WebApps.Forms.Forms;

internal class CreateAttachmentAction : FormAttachmentAction
{
    public Guid TemporaryFileId { get; }
    public string? Name { get; set; }

    public CreateAttachmentAction(Guid attachmentId, Guid temporaryFileId, string? name) : base(attachmentId)
    {
        TemporaryFileId = temporaryFileId;
        Name = name;
    }
}
