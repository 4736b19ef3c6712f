/*
 * Copies an EmailAttachment into the XML index Attachment type; Number is Index + 1, so index 0
 * becomes attachment 1.
 */
namespace ImapConnector.Imap;

internal class EmailAttachmentMapper
{
    public Types.Index.Attachment Map(EmailAttachment attachment)
    {
        return new Types.Index.Attachment
        {
            Number = attachment.Index + 1,
            FileName = attachment.FileName,
            BaseName = attachment.BaseName,
            Extension = attachment.Extension,
            Size = attachment.Size
        };
    }
}
