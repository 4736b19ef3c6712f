// Stand-in for Chilkat's Imap (Chilkat is a paid library and not served): the IMAP members the IMAP connector's
// session (133) calls. Like MailMan, it works only once unlocked with a purchased code; this stand-in has none, so
// UnlockComponent refuses and every call fails with the refusal. The work behind the lock is handed to MailKit's ImapClient.
using MailKit;
using MailKit.Net.Imap;
using MailKit.Search;
using MailKit.Security;
using MimeKit;

namespace Chilkat;

public class Imap : IDisposable
{
    private const string NOT_UNLOCKED = "The component is not unlocked: UnlockComponent needs a purchased unlock code.";

    private readonly ImapClient _client = new();
    private IMailFolder? _selected;
    private string _host = string.Empty;
    private bool _unlocked;

    public string LastErrorText { get; private set; } = string.Empty;
    public int Port { get; set; } = 143;
    public bool Ssl { get; set; }
    public bool StartTls { get; set; }
    /// <summary>"LOGIN" or "XOAUTH2" (the password given to Login is then the access token).</summary>
    public string AuthMethod { get; set; } = "LOGIN";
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

    public bool Connect(string host) => Run(() =>
    {
        _host = host;
        _client.Timeout = ConnectTimeout * 1000;
        _client.Connect(host, Port, Ssl ? SecureSocketOptions.SslOnConnect : StartTls ? SecureSocketOptions.StartTls : SecureSocketOptions.None);
        return true;
    }, false);

    public bool Login(string login, string password) => Run(() =>
    {
        if (string.Equals(AuthMethod, "XOAUTH2", StringComparison.OrdinalIgnoreCase))
        {
            _client.Authenticate(new SaslMechanismOAuth2(login, password));
        }
        else
        {
            _client.Authenticate(login, password);
        }
        return true;
    }, false);

    public bool Disconnect() => Run(() =>
    {
        if (_client.IsConnected)
        {
            _client.Disconnect(true);
        }
        return true;
    }, false);

    /// <summary>The full names of the mailboxes under 'reference' that match 'pattern' ("%" one level, "*" all); null on failure.</summary>
    public List<string>? ListMailboxes(string reference, string pattern) => Run(() =>
    {
        var separator = _client.PersonalNamespaces.FirstOrDefault()?.DirectorySeparator ?? '/';
        var root = string.IsNullOrEmpty(reference) ? _client.GetFolder(_client.PersonalNamespaces[0]) : _client.GetFolder(reference.TrimEnd(separator));
        var names = new List<string>();
        void Add(IMailFolder folder)
        {
            foreach (var child in folder.GetSubfolders(false))
            {
                names.Add(child.FullName);
                if (pattern == "*")
                {
                    Add(child);
                }
            }
        }
        if (string.IsNullOrEmpty(reference) && pattern == "*" && !names.Contains(_client.Inbox.FullName))
        {
            names.Add(_client.Inbox.FullName);
        }
        Add(root);
        return names.Distinct().ToList();
    }, null);

    public bool SelectMailbox(string mailbox) => Run(() =>
    {
        _selected = _client.GetFolder(mailbox);
        _selected.Open(FolderAccess.ReadWrite);
        return true;
    }, false);

    /// <summary>The UIDs of every message in the selected mailbox; null on failure.</summary>
    public uint[]? SearchAll() => Run(() => Selected().Search(SearchQuery.All).Select(uid => uid.Id).ToArray(), null);

    /// <summary>The message with the given UID in the selected mailbox; null on failure.</summary>
    public Email? FetchSingle(uint uid) => Run(() =>
    {
        var message = Selected().GetMessage(new UniqueId(uid));
        using var measure = new MemoryStream();
        message.WriteTo(measure);
        return new Email(message, uid.ToString(), (int)measure.Length);
    }, null);

    public int GetMailNumAttach(Email email) => email.NumAttachments;

    public string? GetMailAttachFilename(Email email, int index) => email.GetAttachmentFilename(index);

    /// <summary>Moves the message with the given UID from the selected mailbox to 'mailbox'.</summary>
    public bool MoveMessage(uint uid, string mailbox) => Run(() =>
    {
        Selected().MoveTo(new UniqueId(uid), _client.GetFolder(mailbox));
        return true;
    }, false);

    /// <summary>Deletes the message with the given UID from the selected mailbox (flagged deleted and expunged).</summary>
    public bool DeleteMessage(uint uid) => Run(() =>
    {
        Selected().AddFlags(new UniqueId(uid), MessageFlags.Deleted, true);
        Selected().Expunge();
        return true;
    }, false);

    /// <summary>Stores the MIME message in the file 'eml_path' in 'mailbox'.</summary>
    public bool AppendMimeFile(string mailbox, string eml_path) => Run(() =>
    {
        _client.GetFolder(mailbox).Append(MimeMessage.Load(eml_path));
        return true;
    }, false);

    public void Dispose() => _client.Dispose();

    private IMailFolder Selected() => _selected ?? throw new InvalidOperationException($"No mailbox selected on {_host}");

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
