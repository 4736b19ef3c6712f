/*
 * XML shape of the per-email index document. Its root email element has no namespace and holds the
 * addresses, sender details, sent time as UTC and local text, download time, message id, two
 * attachment lists and the body. Party, Sent, Attachments and Attachment are the nested element
 * types, and counts and times are kept as strings.
 */
using System.Xml.Serialization;

namespace ImapConnector.Types.Index;

[XmlRoot("email", Namespace = "")]
public class Email
{
    /// <summary>
    /// One backing field serves both the uid attribute and the uid element, so serialising writes
    /// the same value twice and reading either one sets it.
    /// </summary>
    private string _uid;

    [XmlAttribute("uid")]
    public string UidAttribute
    {
        get => _uid;
        set => _uid = value;
    }

    [XmlElement("uid")]
    public string Uid
    {
        get => _uid;
        set => _uid = value;
    }

    [XmlElement("to")]
    public string To { get; set; }

    [XmlElement("cc")]
    public string Cc { get; set; }

    [XmlElement("bcc")]
    public string Bcc { get; set; }

    [XmlElement("from")]
    public Party From { get; set; }

    [XmlElement("subject")]
    public string Subject { get; set; }

    [XmlElement("sent")]
    public Sent SentTime { get; set; }

    [XmlElement("downloaded")]
    public string Downloaded { get; set; }

    [XmlElement("message-id")]
    public string MessageId { get; set; }

    /// <summary>
    /// With IsNullable false, a null list leaves its element out instead of writing an empty nil
    /// element.
    /// </summary>
    [XmlElement("attachments", IsNullable = false)]
    public Attachments Attachments { get; set; }

    [XmlElement("importattachments", IsNullable = false)]
    public Attachments ImportAttachments { get; set; }

    [XmlElement("body")]
    public string Body { get; set; }
};

public class Party
{
    [XmlElement("name")]
    public string Name { get; set; }

    [XmlElement("address")]
    public string Address { get; set; }

    [XmlElement("full")]
    public string FullName { get; set; }

    [XmlElement("replyto")]
    public string ReplyTo { get; set; }
}

public class Sent
{
    [XmlElement("utc")]
    public string Utc { get; set; }

    [XmlElement("local")]
    public string Local { get; set; }
}

public class Attachments
{
    [XmlElement("names")]
    public string Names { get; set; }

    [XmlElement("count")]
    public string Count { get; set; }

    /// <summary>
    /// Each array item is written as a repeated attachment element directly inside the list, with
    /// no wrapper element.
    /// </summary>
    [XmlElement("attachment")]
    public Attachment[] Items { get; set; }
}

public class Attachment
{
    [XmlElement("number")]
    public int Number { get; set; }

    [XmlElement("filename")]
    public string FileName { get; set; }

    [XmlElement("basename")]
    public string BaseName { get; set; }

    [XmlElement("extension")]
    public string Extension { get; set; }

    [XmlElement("size")]
    public int Size { get; set; }
}
