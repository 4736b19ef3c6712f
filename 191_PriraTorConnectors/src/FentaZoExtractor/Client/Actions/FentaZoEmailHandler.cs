/*
 * Parses an email with MimeKit into the body, subject and attachment names and sizes that the
 * output action searches and passes on.
 */
using Microsoft.Extensions.Logging;
using MimeKit;
using MimeKit.IO;
using System.Web;

namespace PriraTor.Connectors.FentaZoExtractor.Client.Actions;

internal class FentaZoEmailHandler
{
    /// <summary>
    /// Measures the decoded content. With default encoding it uses the source stream length
    /// directly, and otherwise decodes into memory, so a base64 part reports its binary size. A
    /// stream that is not a FilteredStream gives 0.
    /// </summary>
    private long GetAttachmentSize(MimePart mime_part)
    {
        using var input = mime_part.Content.Open() as FilteredStream;

        if (input is null)
        {
            return 0;
        }

        if (mime_part.Content.Encoding == ContentEncoding.Default)
        {
            return input.Source.Length;
        }

        using var stream = new MemoryStream();

        input.CopyTo(stream);

        return stream.Length;
    }

    public EmailExtractorData GetEmailData(ILogger logger, Stream email_stream )
    {
        using var email = MimeMessage.Load(email_stream);

        var email_body = string.Empty;
        // The HTML body is preferred over the text body. With neither, the body stays empty and no
        // id can match.
        if (email.HtmlBody is not null)
        {
            logger.LogDebug("Using html body");
            email_body = email.HtmlBody;
        }
        else if (email.TextBody is not null)
        {
            logger.LogDebug("Using text body");
            email_body = email.TextBody;
        }

        // UrlDecode also turns '+' into a space before the pattern runs. Only MimePart attachments
        // are kept, so nested message parts are left out.
        return new EmailExtractorData
        {
            Body = HttpUtility.UrlDecode(email_body),
            Subject = email.Subject,
            Attachments = email.Attachments
                .Where(x => x is MimePart)
                .Cast<MimePart>()
                .Select(x => new EmailExtractorAttachmentData
                {
                    Name = x.FileName,
                    Size = GetAttachmentSize(x)
                })
                .ToArray(),
        };
    }

}
