/*
 * Extension method that wraps the attachment at an index of a Chilkat Email as an EmailAttachment.
 */
using Chilkat;
using PriraTor.Connectors.Shared.Core.IO;

namespace ImapConnector.Imap;

static class ChilkatEmailExtensions
{
    public static EmailAttachment GetAttachment(this Email email, int index, InvalidCharacters invalid_path_characters)
    {
        return new EmailAttachment(email, index, invalid_path_characters);
    }
}
