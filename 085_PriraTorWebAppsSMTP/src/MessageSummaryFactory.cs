/*
 * Builds a MessageSummary from a parsed MimeKit message, keeping only mailbox addresses, the first
 * sender, the subject and date, attachment names and sizes, and whether an HTML body is present.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Util.Enumerable;
using MimeKit;

namespace PriraTor.WebApps.SMTP;

public class MessageSummaryFactory
{
    public MessageSummary FromMime(MimeMessage message)
    {
        return new MessageSummary()
        {
            To = mapAddresses(message.To).ToArray(),
            From = mapAddresses(message.From).FirstOrDefault(),
            Cc = mapAddresses(message.Cc).ToArray(),
            Bcc = mapAddresses(message.Bcc).ToArray(),
            Subject = message.Subject,
            Timestamp = message.Date,
            Attachments = getAttachments(message).ToArray(),
            Html = !string.IsNullOrEmpty(message.HtmlBody)
        };
    }

    private IEnumerable<AttachmentSummary> getAttachments(MimeMessage message)
    {
        // Parts not marked as attachments are skipped, and a missing size in the
        // Content-Disposition becomes 0.
        return message.Attachments
            .Where(a => a.IsAttachment)
            .Select(a => new AttachmentSummary()
            {
                Name = a.ContentDisposition.FileName,
                Size = a.ContentDisposition.Size ?? 0
            });
    }

    private static IEnumerable<string> mapAddresses(InternetAddressList messageTo)
    {
        return messageTo.Select(mapAddress).NonNull();
    }

    /// <summary>
    /// Group addresses and any other non-mailbox kind give null, and mapAddresses then applies
    /// NonNull to the results.
    /// </summary>
    private static string? mapAddress(InternetAddress internetAddress)
    {
        if (internetAddress is MailboxAddress { } ma)
        {
            return ma.Address;
        }

        return null;
    }
}
