namespace PriraTor.WebApps.Administration.Infrastructure.Models.SMTP;

// NOTE : ANYTING ADDED HERE SHOULD BE ADDED TO :
//          PriraTor.WebApps.SmtpDocListener.Services.ExportServices.AttachmentFileSelectionChecker IF NEEDED
public enum SmtpAttachmentFileSelection
{
    /// <summary>
    /// Export only the attachment files.
    /// </summary>
    /// <remarks>
    /// This option explicitly <b>excludes</b> the email body file (e.g., eml, msg), if present.
    /// It also <b>excludes</b> all embedded images
    /// </remarks>
    AttachmentsOnly,

    /// <summary>
    /// Export only the email body file (e.g., eml, msg), if present
    /// </summary>
    /// <remarks>
    /// This option explicitly <b>excludes</b> any attachments in the email.
    /// </remarks>
    EmailBody,

    /// <summary>
    /// Automatically select export files depending on the following checks:
    /// - If the email has no attachments or if the email body has text content, the email body will be exported.
    /// - Otherwise, only attachments will be exported.
    /// </summary>
    Automatic,

    /// <summary>
    /// Interchanges normal email base64 encoded strings with their source bytes before saving each export file.
    /// Eml and Msg files keep being binary format output due to additional structure.
    /// </summary>
    RawEmail,

    // The names the SMTP Azure blob action runner (085) gives the same selections; Automatic takes the body
    // only when the message has no attachments.
    Attachments = AttachmentsOnly,
    Body = EmailBody,
    BodyOnFail = Automatic,
    Raw = RawEmail
}
