/*
 * Converts between MimeKit and Microsoft Graph message models and unpacks attachments. ToMessage
 * builds a Graph Message from a parsed MimeMessage, copying the addresses, subject, date,
 * importance, body and decoded attachment bytes. ExpandAttachments narrows a Graph attachment list
 * to non-inline file and item attachments and passes each one to ExpandAttachment.
 * ExpandAttachment replaces a signed multipart file attachment with the files found in its mixed
 * part and returns any other attachment unchanged.
 */
using MimeKit;
using MimeKit.Cryptography;
using Microsoft.Graph;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Extensions;

public static class MessageExtensions
{
    /// <summary>
    /// Body is assumed to be set: the null-forgiving operator only silences the compiler, so a
    /// message without a Body throws NullReferenceException here.
    /// </summary>
    public static bool IsHtml(this Message message)
    {
        return message.Body!.ContentType == BodyType.Html;
    }

    public static Message ToMessage(this MimeMessage eml)
    {
        // Only High and Low map directly; Normal and any other MimeKit value become Graph Normal.
        var importance = eml.Importance switch
        {
            MessageImportance.High => global::Microsoft.Graph.Importance.High,
            MessageImportance.Low => global::Microsoft.Graph.Importance.Low,
            _ => global::Microsoft.Graph.Importance.Normal
        };
        // Filled before the Message is built so that HasAttachments can be computed from the same
        // collection.
        var attachments = new MessageAttachmentsCollectionPage();
        foreach (var attachment in eml.Attachments)
        {
            // A MIME part is decoded to the file bytes; any other entity is serialized whole,
            // headers included.
            using var ms = new MemoryStream();
            if (attachment is MimePart part) part.Content.DecodeTo(ms); else attachment.WriteTo(ms);
            // The name falls back in order: Content-Disposition filename, then the Content-Type
            // name parameter, then the Content-Id; it stays null if all three are missing.
            attachments.Add(new FileAttachment { ContentBytes = ms.ToArray(), Name = attachment.ContentDisposition?.FileName ?? attachment.ContentType?.Name ?? attachment.ContentId });
        }
        // The Sender header wins over From; when neither exists, both address and name of the
        // Graph From recipient are null rather than From itself being null.
        var from = eml.Sender ?? eml.From?.Mailboxes.FirstOrDefault();
        // Only MailboxAddress entries are copied, so group addresses in To, Cc or Bcc are dropped,
        // and the recipient lists are lazy LINQ sequences over the MimeKit lists. HTML is
        // preferred for the body; with no HTML part the type is Text even if TextBody is also
        // null.
        var message = new Message
        {
            ToRecipients = eml?.To?.Where(x => x is MailboxAddress).Cast<MailboxAddress>().Select(x => new Recipient { EmailAddress = new EmailAddress { Address = x.Address, Name = x.Name } }),
            CcRecipients = eml?.Cc?.Where(x => x is MailboxAddress).Cast<MailboxAddress>().Select(x => new Recipient { EmailAddress = new EmailAddress { Address = x.Address, Name = x.Name } }),
            BccRecipients = eml?.Bcc?.Where(x => x is MailboxAddress).Cast<MailboxAddress>().Select(x => new Recipient { EmailAddress = new EmailAddress { Address = x.Address, Name = x.Name } }),
            From = new Recipient { EmailAddress = new EmailAddress { Address = from?.Address, Name = from?.Name } },
            Subject = eml!.Subject,
            SentDateTime = eml!.Date,
            InternetMessageId = eml.MessageId,
            Importance = importance,
            Body = new ItemBody { ContentType = eml.HtmlBody != null ? BodyType.Html : BodyType.Text, Content = eml.HtmlBody ?? eml.TextBody },
            Attachments = attachments,
            HasAttachments = attachments?.Any()
        };
        return message;
    }

    /// <summary>
    /// An attachment counts as inline only when IsInline is true, so null is treated as not inline;
    /// reference attachments and other types are removed before expansion.
    /// </summary>
    public static List<Attachment> ExpandAttachments(this IList<Attachment> attachments)
    {
        bool IncludeAttachment(Attachment attachment) => attachment.IsInline != true && attachment switch
        {
            FileAttachment => true,
            ItemAttachment => true,
            _ => false
        };
        var expanded_attachments = new List<Attachment>();
        foreach (var attachment in attachments.Where(IncludeAttachment))
        {
            expanded_attachments.AddRange(ExpandAttachment(attachment));
        }
        return expanded_attachments;
    }

    /// <summary>
    /// Streams are tracked in a list and disposed in the finally block, so they are released even
    /// if MIME parsing or decoding throws.
    /// </summary>
    public static List<Attachment> ExpandAttachment(this Attachment attachment)
    {
        var streams = new List<Stream>();  // List of memory streams to be disposed later
        var expanded_attachments = new List<Attachment>();
        try
        {
            // Only a FileAttachment whose ContentType is exactly "multipart/signed" is opened;
            // everything else goes to the else branch and is returned as a single-item list.
            if (attachment.ContentType == "multipart/signed" && attachment is FileAttachment file_attachment)
            {
                var ms = new MemoryStream(file_attachment.ContentBytes);
                streams.Add(ms);  // Track the stream for disposal
                if (MimeEntity.Load(ms) is MultipartSigned signed)
                {
                    // Only the direct children of the signed entity are walked, and only
                    // multipart/mixed ones are searched; attachments nested deeper or outside a
                    // mixed part are not collected. If nothing matches, or the bytes do not load
                    // as MultipartSigned, the signed attachment yields an empty list.
                    foreach (var mixed in signed)
                    {
                        if (mixed.ContentType.MimeType == "multipart/mixed")
                        {
                            if (mixed is Multipart mixed_entities)
                            {
                                foreach (var mime_entity in mixed_entities)
                                {
                                    if (mime_entity is MimePart mime_part)
                                    {
                                        // Body parts that MimeKit does not flag as attachments,
                                        // such as the message text, are skipped.
                                        if (mime_part.IsAttachment)
                                        {
                                            var filems = new MemoryStream();
                                            streams.Add(filems);  // Track the stream for disposal
                                            mime_part.Content.DecodeTo(filems);
                                            // Rewinding does not affect ToArray, which copies the
                                            // whole buffer regardless of position; Size is set
                                            // from the length of the decoded bytes.
                                            filems.Position = 0;
                                            var data = filems.ToArray();
                                            var file = new FileAttachment
                                            {
                                                ContentId = mime_part.ContentId,
                                                ContentType = mime_part.ContentType.MimeType,
                                                ContentBytes = data,
                                                Name = mime_part.FileName,
                                                Size = data.Count()
                                            };
                                            expanded_attachments.Add(file);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                expanded_attachments.Add(attachment);
            }
        }
        finally
        {
            // Dispose of all open streams to free up resources
            foreach (var stream in streams)
            {
                stream.Dispose();
            }
        }
        return expanded_attachments;
    }
}
