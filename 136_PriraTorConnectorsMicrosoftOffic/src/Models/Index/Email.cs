/*
 * Defines the XML shape of an email index record, with recipients as strings, sender details, sent
 * time in UTC and local forms, download time, message id, two attachment lists and the body.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Models.Index
{
  [XmlRoot("email", Namespace = "")]
  public class Email
  {
    /// <summary>
    /// Backing field shared by UidAttribute and Uid, so a uid read from either an XML attribute or
    /// a child element fills the same value, and serialisation writes it in both places.
    /// </summary>
    string _uid;

    [XmlAttribute("uid")]
    public string UidAttribute { get => _uid; set => _uid = value; }
    [XmlElement("uid")]
    public string Uid { get => _uid; set => _uid = value; }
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
    /// IsNullable = false means a null list is left out of the XML rather than written as a nil
    /// element.
    /// </summary>
    [XmlElement("attachments", IsNullable = false)]
    public Attachments Attachments { get; set; }
    [XmlElement("importattachments", IsNullable = false)]
    public Attachments ImportAttachments { get; set; }
    [XmlElement("body")]
    public string Body { get; set; }
  }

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
}
