/*
 * Wraps one attachment of a Chilkat Email by index. FileName is cleaned of invalid path characters
 * once, at construction. BaseName and Extension derive from it, so "report.pdf" gives "report" and
 * ".pdf". Size and GetData query the email on each call.
 */
using System.IO;
using Chilkat;
using PriraTor.Connectors.Shared.Core.IO;

namespace ImapConnector.Imap;

internal class EmailAttachment
{
    private readonly Email _email;

    public EmailAttachment(Email email, int attachment_index, InvalidCharacters invalid_path_characters)
    {
        _email = email;
        Index = attachment_index;

        FileName = invalid_path_characters.RemoveFromFilename(_email.GetAttachmentFilename(Index));
    }

    public int Index { get; }

    public string FileName { get; }

    public string BaseName => Path.GetFileNameWithoutExtension(FileName);

    public string Extension => Path.GetExtension(FileName);

    public int Size => _email.GetAttachmentSize(Index);

    public byte[] GetData()
    {
        return _email.GetAttachmentData(Index);
    }
}
