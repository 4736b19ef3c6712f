// Stand-in for Aspose.Email (paid, not served for use here), with only the members Core's email import
// renderer and the web app's e-mail conversion runner call. Licences are refused, as for the other Aspose stand-ins. The work is handed to MimeKit:
// a MIME message (.eml) is loaded, its attachments listed and saved decoded, and the message is written as
// MHTML (its HTML body, or its text body as HTML, with the header block when asked, and its inline parts),
// or as one plain HTML document (the web app's e-mail content extractor reads its tables).
// Outlook .msg files are read by the real library's own parser, which is not rebuilt: Load says so.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Aspose.Email.Mime;
using MimeKit;

namespace Aspose.Email
{
    public class License
    {
        public void SetLicense(string licenseName)
        {
            throw new InvalidOperationException($"Aspose.Email: the licence '{licenseName}' is not valid here.");
        }

        public void SetLicense(System.IO.Stream licenseStream)
        {
            throw new InvalidOperationException("Aspose.Email: the licence given as a stream is not valid here.");
        }
    }

    [Flags]
    public enum MhtFormatOptions
    {
        None = 0,
        WriteHeader = 1,
        WriteOutlineAttachments = 2,
        WriteCompleteEmailAddress = 4
    }

    public abstract class SaveOptions
    {
        public static MhtSaveOptions DefaultMhtml => new MhtSaveOptions();

        public static EmlSaveOptions DefaultEmlx => new EmlSaveOptions();

        public static HtmlSaveOptions DefaultHtml => new HtmlSaveOptions();
    }

    /// <summary>
    /// Saving as one HTML document: the message's HTML body (or its text body as HTML), without its parts.
    /// </summary>
    public class HtmlSaveOptions : SaveOptions
    {
    }

    /// <summary>
    /// Saving as the message's own MIME form (.eml).
    /// </summary>
    public class EmlSaveOptions : SaveOptions
    {
    }

    public class MhtSaveOptions : SaveOptions
    {
        public MhtFormatOptions MhtFormatOptions { get; set; }

        public bool SaveAttachments { get; set; } = true;

        public bool PreserveOriginalDate { get; set; } = true;

        /// <summary>
        /// Format strings for header values, by name ("DateTime" formats the sent date).
        /// </summary>
        public IDictionary<string, string> FormatTemplates { get; } = new Dictionary<string, string>();
    }

    public class MailMessage : IDisposable
    {
        private readonly MimeMessage _message;

        private MailMessage(MimeMessage message)
        {
            _message = message;
            Attachments = new AttachmentCollection(message.Attachments.OfType<MimePart>().Select(part => new Attachment(part)).ToList());
        }

        public AttachmentCollection Attachments { get; }

        public MailAddressCollection To => new MailAddressCollection(_message.To.Mailboxes.Select(m => new MailAddress(m.Address, m.Name)).ToList());

        /// <summary>The first sender, or null when the message names none.</summary>
        public MailAddress From => _message.From.Mailboxes.Select(m => new MailAddress(m.Address, m.Name)).FirstOrDefault();

        public string Subject => _message.Subject;

        /// <summary>The sent date, as the message's Date header gives it (in UTC).</summary>
        public DateTime Date => _message.Date.UtcDateTime;

        public static MailMessage Load(string fileName)
        {
            using var stream = File.OpenRead(fileName);
            var header = new byte[8];
            int read = stream.Read(header, 0, header.Length);
            // An Outlook .msg file is an OLE compound file (D0 CF 11 E0 ...).
            if (read == 8 && header[0] == 0xD0 && header[1] == 0xCF && header[2] == 0x11 && header[3] == 0xE0)
            {
                throw new NotSupportedException("Aspose.Email: reading Outlook .msg files is the real library's own parser, which is not available here.");
            }
            stream.Position = 0;
            return new MailMessage(MimeMessage.Load(stream));
        }

        /// <summary>
        /// Reads a MIME message from the stream (an Outlook .msg file is refused as Load(string) refuses it).
        /// </summary>
        public static MailMessage Load(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            var bytes = copy.ToArray();
            if (bytes.Length >= 4 && bytes[0] == 0xD0 && bytes[1] == 0xCF && bytes[2] == 0x11 && bytes[3] == 0xE0)
            {
                throw new NotSupportedException("Aspose.Email: reading Outlook .msg files is the real library's own parser, which is not available here.");
            }
            return new MailMessage(MimeMessage.Load(new MemoryStream(bytes)));
        }

        /// <summary>
        /// Writes the message as MHTML, or as its MIME form for EmlSaveOptions.
        /// </summary>
        public void Save(Stream stream, SaveOptions options)
        {
            if (options is EmlSaveOptions)
            {
                _message.WriteTo(stream);
                return;
            }
            var mht_options = options as MhtSaveOptions ?? new MhtSaveOptions();
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body>");

            if (mht_options.MhtFormatOptions.HasFlag(MhtFormatOptions.WriteHeader))
            {
                bool full = mht_options.MhtFormatOptions.HasFlag(MhtFormatOptions.WriteCompleteEmailAddress);
                string date_format = mht_options.FormatTemplates.TryGetValue("DateTime", out var format) ? format : "g";
                var date = mht_options.PreserveOriginalDate ? _message.Date : _message.Date.ToLocalTime();
                html.Append("<table>");
                AppendHeader(html, "From", Addresses(_message.From, full));
                AppendHeader(html, "Sent", date.ToString(date_format));
                AppendHeader(html, "To", Addresses(_message.To, full));
                if (_message.Cc.Count > 0)
                {
                    AppendHeader(html, "Cc", Addresses(_message.Cc, full));
                }
                AppendHeader(html, "Subject", _message.Subject ?? string.Empty);
                if (mht_options.MhtFormatOptions.HasFlag(MhtFormatOptions.WriteOutlineAttachments) && Attachments.Count > 0)
                {
                    AppendHeader(html, "Attachments", string.Join("; ", Attachments.Cast<Attachment>().Select(a => a.Name)));
                }
                html.Append("</table><hr/>");
            }

            if (_message.HtmlBody != null)
            {
                html.Append(_message.HtmlBody);
            }
            else
            {
                html.Append("<pre>").Append(WebUtility.HtmlEncode(_message.TextBody ?? string.Empty)).Append("</pre>");
            }
            html.Append("</body></html>");

            if (options is HtmlSaveOptions)
            {
                var bytes = Encoding.UTF8.GetBytes(html.ToString());
                stream.Write(bytes, 0, bytes.Length);
                return;
            }

            var builder = new BodyBuilder { HtmlBody = html.ToString() };
            foreach (var part in _message.BodyParts.OfType<MimePart>().Where(p => p.ContentId != null && !p.IsAttachment))
            {
                builder.LinkedResources.Add(part);
            }
            if (mht_options.SaveAttachments)
            {
                foreach (var attachment in _message.Attachments)
                {
                    builder.Attachments.Add(attachment);
                }
            }

            var mhtml = new MimeMessage();
            mhtml.Subject = _message.Subject;
            mhtml.Body = builder.ToMessageBody();
            mhtml.WriteTo(stream);
        }

        public void Dispose()
        {
            _message.Dispose();
        }

        private static void AppendHeader(StringBuilder html, string name, string value)
        {
            html.Append("<tr><td><b>").Append(name).Append(":</b></td><td>").Append(WebUtility.HtmlEncode(value)).Append("</td></tr>");
        }

        private static string Addresses(InternetAddressList addresses, bool full)
        {
            return string.Join("; ", addresses.Mailboxes.Select(m => full || string.IsNullOrEmpty(m.Name) ? m.ToString() : m.Name));
        }
    }

    public class MailAddress
    {
        public MailAddress(string address, string displayName)
        {
            Address = address;
            DisplayName = displayName;
        }

        public string Address { get; }

        public string DisplayName { get; }
    }

    public class MailAddressCollection : IEnumerable<MailAddress>
    {
        private readonly IReadOnlyList<MailAddress> _addresses;

        internal MailAddressCollection(IReadOnlyList<MailAddress> addresses) => _addresses = addresses;

        public int Count => _addresses.Count;

        public IEnumerator<MailAddress> GetEnumerator() => _addresses.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AttachmentCollection : IEnumerable<Attachment>
    {
        private readonly IReadOnlyList<Attachment> _attachments;

        internal AttachmentCollection(IReadOnlyList<Attachment> attachments) => _attachments = attachments;

        public int Count => _attachments.Count;

        public IEnumerator<Attachment> GetEnumerator() => _attachments.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Attachment
    {
        private readonly MimePart _part;

        internal Attachment(MimePart part)
        {
            _part = part;
            ContentType = new Mime.ContentType { MediaType = part.ContentType.MimeType };
            long size = -1;
            if (part.ContentDisposition?.Size is long declared)
            {
                size = declared;
            }
            ContentDisposition = new Mime.ContentDisposition { Size = size };
            TransferEncoding = part.ContentTransferEncoding switch
            {
                ContentEncoding.Base64 => TransferEncoding.Base64,
                ContentEncoding.QuotedPrintable => TransferEncoding.QuotedPrintable,
                ContentEncoding.SevenBit => TransferEncoding.SevenBit,
                ContentEncoding.EightBit => TransferEncoding.EightBit,
                _ => TransferEncoding.Unknown
            };
        }

        public string Name => _part.FileName ?? _part.ContentType.Name ?? string.Empty;

        public Mime.ContentType ContentType { get; }

        public Mime.ContentDisposition ContentDisposition { get; }

        public TransferEncoding TransferEncoding { get; }

        /// <summary>
        /// Saves the decoded content.
        /// </summary>
        public void Save(string fileName)
        {
            using var stream = File.Create(fileName);
            _part.Content?.DecodeTo(stream);
        }

        /// <summary>
        /// Writes the decoded content to the stream.
        /// </summary>
        public void Save(Stream stream)
        {
            _part.Content?.DecodeTo(stream);
        }
    }
}

namespace Aspose.Email.Mime
{
    public class ContentType
    {
        public string MediaType { get; init; } = "application/octet-stream";
    }

    public class ContentDisposition
    {
        /// <summary>
        /// The size the message declares for the attachment, or -1 when it declares none.
        /// </summary>
        public long Size { get; init; } = -1;
    }

    public enum TransferEncoding
    {
        Unknown,
        SevenBit,
        EightBit,
        QuotedPrintable,
        Base64
    }
}

namespace Aspose.Email.Mapi
{
    // The web app's e-mail conversion runner names this namespace and calls none of its members
    // (Outlook .msg files are the real library's own parser, see MailMessage.Load).
    internal static class NamespaceHolder
    {
    }
}
