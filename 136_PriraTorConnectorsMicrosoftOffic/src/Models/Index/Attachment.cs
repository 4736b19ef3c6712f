/*
 * XML-serialisable shapes for an email's attachment list: a wrapper holding names, a count and an
 * array of per-attachment entries with number, file name, base name, extension and size.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.Microsoft.Office365.Outlook.ApiLibrary.Models.Index
{
  public class Attachments
  {
    [XmlElement("names")]
    public string Names { get; set; }
    [XmlElement("count")]
    public string Count { get; set; }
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
    public long Size { get; set; }

    /// <summary>
    /// Shallow copy: the strings are shared, which is harmless because strings are immutable.
    /// </summary>
    public Attachment Clone() => ((Attachment)MemberwiseClone());
  }
}
