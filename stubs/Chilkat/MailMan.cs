// Stand-in for Chilkat's MailMan (Chilkat is a paid library and not served): the POP3 members the POP3 connector (245)
// calls. Chilkat works only once unlocked with a purchased code; this stand-in has no code to accept, so
// UnlockComponent always refuses and every session call fails with the refusal, as a locked component does. The
// session work behind the lock is handed to MailKit's Pop3Client.
using MailKit.Net.Pop3;
using MailKit.Security;

namespace Chilkat;

public class MailMan : IDisposable
{
    private const string NOT_UNLOCKED = "The component is not unlocked: UnlockComponent needs a purchased unlock code.";

    private Pop3Client? _client;
    private bool _unlocked;

    public string LastErrorText { get; private set; } = string.Empty;
    public string MailHost { get; set; } = string.Empty;
    public int MailPort { get; set; } = 110;
    public string PopUsername { get; set; } = string.Empty;
    public string PopPassword { get; set; } = string.Empty;
    public bool PopSsl { get; set; }
    public bool Pop3Stls { get; set; }
    public bool RequireSslCertVerify { get; set; }
    /// <summary>Seconds.</summary>
    public int ConnectTimeout { get; set; } = 30;

    /// <summary>No unlock code is known to this stand-in: the component stays locked.</summary>
    public bool UnlockComponent(string unlock_code)
    {
        _unlocked = false;
        LastErrorText = NOT_UNLOCKED;
        return false;
    }

    public bool IsUnlocked() => _unlocked;

    public bool Pop3BeginSession() => Run(() =>
    {
        _client?.Dispose();
        _client = new Pop3Client { Timeout = ConnectTimeout * 1000 };
        if (!RequireSslCertVerify)
        {
            _client.ServerCertificateValidationCallback = (_, _, _, _) => true;
        }
        _client.Connect(MailHost, MailPort, PopSsl ? SecureSocketOptions.SslOnConnect : Pop3Stls ? SecureSocketOptions.StartTls : SecureSocketOptions.None);
        _client.Authenticate(PopUsername, PopPassword);
        return true;
    }, false);

    public bool Pop3EndSession() => Run(() =>
    {
        _client?.Disconnect(true);
        return true;
    }, false);

    /// <summary>The number of messages in the mailbox, or -1 on failure.</summary>
    public int CheckMail() => Run(() => Session().Count, -1);

    /// <summary>Every message in the mailbox, left on the server; null on failure.</summary>
    public EmailBundle? CopyMail() => Run(() =>
    {
        var client = Session();
        var uids = client.GetMessageUids();
        var emails = new List<Email>();
        for (var i = 0; i < client.Count; i++)
        {
            emails.Add(new Email(client.GetMessage(i), uids[i], client.GetMessageSize(i)));
        }
        return new EmailBundle(emails);
    }, null);

    /// <summary>The message with the given UIDL, left on the server; null when it is not there.</summary>
    public Email? FetchEmail(string uidl) => Run(() =>
    {
        var client = Session();
        var index = client.GetMessageUids().IndexOf(uidl);
        return index < 0 ? null : new Email(client.GetMessage(index), uidl, client.GetMessageSize(index));
    }, null);

    /// <summary>Marks the message with the given UIDL for deletion when the session ends.</summary>
    public bool DeleteByUidl(string uidl) => Run(() =>
    {
        var client = Session();
        var index = client.GetMessageUids().IndexOf(uidl);
        if (index < 0)
        {
            LastErrorText = $"No message with UIDL {uidl}";
            return false;
        }
        client.DeleteMessage(index);
        return true;
    }, false);

    public void Dispose()
    {
        _client?.Dispose();
        _client = null;
    }

    private Pop3Client Session() => _client is { IsAuthenticated: true } ? _client : throw new InvalidOperationException("No POP3 session");

    private T Run<T>(Func<T> work, T failed)
    {
        if (!_unlocked)
        {
            LastErrorText = NOT_UNLOCKED;
            return failed;
        }
        try
        {
            LastErrorText = string.Empty;
            return work();
        }
        catch (Exception ex)
        {
            LastErrorText = ex.Message;
            return failed;
        }
    }
}
