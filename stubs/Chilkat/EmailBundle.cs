// Stand-in for Chilkat's EmailBundle (Chilkat is a paid library and not served): the messages MailMan.CopyMail fetched.
namespace Chilkat;

public class EmailBundle(IReadOnlyList<Email> emails) : IDisposable
{
    public int MessageCount => emails.Count;

    public string LastErrorText { get; private set; } = string.Empty;

    public Email? GetEmail(int index)
    {
        if (index >= 0 && index < emails.Count)
        {
            return emails[index];
        }
        LastErrorText = $"No message at index {index}";
        return null;
    }

    public void Dispose()
    {
    }
}
