/*
 * Message property that an SMTP rule condition is tested against: the sender, the recipient, the
 * subject, or the body.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Smtp_Server;
public enum SmtpConditionProperty
{
    FromAddress,
    ToAddress,
    Subject,
    Body
}
