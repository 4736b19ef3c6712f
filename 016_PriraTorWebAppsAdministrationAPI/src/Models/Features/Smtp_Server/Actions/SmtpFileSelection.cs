/*
 * Which part of a received email an SMTP action uses: the attachments, the body, an automatic
 * choice, or the raw message.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server.Actions;

public enum SmtpFileSelection
{
    AttachmentsOnly,
    EmailBody,
    Automatic,
    RawEmail
}
