// Stand-in for Chilkat's Email (Chilkat is a paid library and not served): one fetched message, as the POP3 (245)
// and IMAP (133) connectors read it, over MimeKit's MimeMessage.
using MimeKit;

namespace Chilkat;

public class Email : IDisposable
{
    private readonly MimeMessage _message;
    private readonly List<MimePart> _attachments;

    public Email(MimeMessage message, string uidl, int size)
    {
        _message = message;
        _attachments = message.Attachments.OfType<MimePart>().ToList();
        Uidl = uidl;
        Size = size;
    }

    public string Uidl { get; }
    public int Size { get; }
    public string Subject => _message.Subject ?? string.Empty;
    public string From => _message.From.ToString();
    public string FromName => _message.From.Mailboxes.FirstOrDefault()?.Name ?? string.Empty;
    public string FromAddress => _message.From.Mailboxes.FirstOrDefault()?.Address ?? string.Empty;
    public string ReplyTo => _message.ReplyTo.ToString();
    public string Body => _message.TextBody ?? _message.HtmlBody ?? string.Empty;
    public string LocalDateStr => _message.Date.ToLocalTime().ToString("ddd, dd MMM yyyy HH:mm:ss zzz");
    public int NumAttachments => _attachments.Count;
    public int NumTo => _message.To.Count;
    public int NumCC => _message.Cc.Count;
    public int NumBcc => _message.Bcc.Count;

    public string GetTo(int index) => _message.To[index].ToString();
    public string GetToAddr(int index) => (_message.To.Mailboxes.ElementAtOrDefault(index))?.Address ?? string.Empty;
    public string GetToName(int index) => (_message.To.Mailboxes.ElementAtOrDefault(index))?.Name ?? string.Empty;
    public string GetCcAddr(int index) => (_message.Cc.Mailboxes.ElementAtOrDefault(index))?.Address ?? string.Empty;
    public string GetBccAddr(int index) => (_message.Bcc.Mailboxes.ElementAtOrDefault(index))?.Address ?? string.Empty;
    public string GetCC(int index) => _message.Cc[index].ToString();
    public string GetBcc(int index) => _message.Bcc[index].ToString();

    public CkDateTime GetDt()
    {
        var date = new CkDateTime();
        date.SetFromDateTime(false, _message.Date.UtcDateTime);
        return date;
    }

    public string? GetHeaderField(string name) => _message.Headers[name];
    public void AddHeaderField(string name, string value) => _message.Headers.Add(name, value);

    public bool HasHtmlBody() => _message.HtmlBody != null;
    public string? GetHtmlBody() => _message.HtmlBody;
    public string? GetPlainTextBody() => _message.TextBody;

    public string? GetAttachmentFilename(int index) => _attachments[index].FileName;

    public int GetAttachmentSize(int index) => GetAttachmentData(index).Length;

    public byte[] GetAttachmentData(int index)
    {
        using var stream = new MemoryStream();
        _attachments[index].Content.DecodeTo(stream);
        return stream.ToArray();
    }

    /// <summary>
    /// This always returns true, and a failed write throws. Chilkat's SaveEml instead returns false
    /// on failure.
    /// </summary>
    public bool SaveEml(string path)
    {
        _message.WriteTo(path);
        return true;
    }

    /// <summary>
    /// This does nothing, since the message only wraps a MimeKit object. Chilkat's Email frees its
    /// native resources on Dispose.
    /// </summary>
    public void Dispose()
    {
    }
}
