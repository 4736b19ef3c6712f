/*
 * Ways an email import turns a message into items: a raw EML file, the rendered email with or
 * without attachments, or one item per attachment.
 */
namespace PriraTor.WebApps.Administration.API.Models.Apps.Indexing.Imports;
public enum EmailImportModesModel
{
    EmlFile,
    RenderedEmailAndAttachments,
    RenderedEmailOnly,
    AttachmentsOnly,
    ItemPerAttachment,
    ItemPerAttachmentWithSubject,
    ItemPerAttachmentWithRenderedSubject
}
