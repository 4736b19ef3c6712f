/*
 * Declares an attachment type that adds no members to its base.
 */
using PriraTor.WebApps.Forms.Forms;

namespace PriraTor.WebApps.Forms.Sessions;

public class ExistingAttachment : FormSessionAttachmentBase
{
}
