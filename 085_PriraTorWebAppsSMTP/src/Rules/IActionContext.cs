/*
 * Carries the parsed MIME message, its metadata and summary to rule actions; all are settable.
 */
using PriraTor.WebApps.Metadata;
using MimeKit;

namespace PriraTor.WebApps.SMTP.Rules
{
    public interface IActionContext
    {
        MimeMessage Mime { get; set; }
        IMetadataCollection Metadata { get; set; }
        MessageSummary Summary { get; set; }
    }
}
