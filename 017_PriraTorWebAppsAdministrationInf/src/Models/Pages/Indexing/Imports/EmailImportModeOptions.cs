namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Imports;

/// <summary>
/// Indicates the extraction mode for an email.
/// The Batch Import name should be such that you know what will happen when this option is chosen
/// e.g. ‘ItemPerEmail_’ would mean one index queue item per email e.g. ‘Eml_’ or, 
/// more specifically ‘ItemsPerEmailsEmbeddedIntoEml_’, would mean an index queue item for each email with any attachments embedded in the eml
/// ‘ItemPerEmailAndEachFileSeparately_’ would mean one index queue item per email and one per attachment 
/// </summary>
public enum EmailImportModeOptions
{
    /// <summary>
    /// Import an index queue item per email including any attachments embedded in the EML.
    /// </summary>
    EmlFile,

    /// <summary>
    /// Import the rendered email and any attachments it has as separate index queue items.
    /// </summary>
    RenderedEmailAndAttachments,

    /// <summary>
    /// Save the rendered email as a pdf with any attachments embedded inside.
    /// </summary>
    RenderedEmailOnly,

    /// <summary>
    /// Import attachments of the email as separate import queue items (no pdf render).
    /// </summary>
    AttachmentsOnly,

    /// <summary>
    /// Import the email with 1 attachment per queue item. 
    /// </summary>
    ItemPerAttachment,

    /// <summary>
    /// Import the email with 1 attachment per queue item, along with the subject as a metadata value for that item.
    /// </summary>
    ItemPerAttachmentWithSubject,

    /// <summary>
    /// Import as per "Each attachment separately with subject" render the email and it's attachments with the subject as the metadada. 
    /// </summary>
    ItemPerAttachmentWithRenderedSubject
}
