/*
 * Describes deleting an attachment and carries only the id the base class keeps.
 */
namespace PriraTor.WebApps.Forms.Forms;

internal class DeleteAttachmentAction : FormAttachmentAction
{
    public DeleteAttachmentAction(Guid attachmentId) : base(attachmentId)
    {
    }
}
