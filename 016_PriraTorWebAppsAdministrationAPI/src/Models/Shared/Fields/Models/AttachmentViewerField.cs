/*
 * Field subtype with no settings of its own, matched by the "attachmentViewer" type value.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;

public class AttachmentViewerField : Field
{
    public new const string TypeId = "attachmentViewer";
}
