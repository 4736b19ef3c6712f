/*
 * XmlSerializer models for three object kinds: Collection, Document and User all inherit
 * DSObject's handle and its catch-all for elements the classes do not name. XmlAnyElement gathers
 * every unmapped child element into OtherElements. Customs turns that array into a name-to-text
 * dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Library.Models;

/// <summary>
/// Base of the typed objects: elements the model does not name (custom properties) are kept by name.
/// </summary>
public abstract class DSObject
{
    [XmlElement("handle")]
    public ReferenceContainter Handle { get; set; }

    [XmlAnyElement]
    public XmlElement[] OtherElements { get; set; }

    /// <summary>
    /// Recomputed on every access. With duplicate element names the first one's InnerText wins: two
    /// &lt;color&gt; elements holding "red" and then "blue" give color=red. A null OtherElements
    /// yields an empty dictionary. XmlIgnore keeps this computed view out of serialization.
    /// </summary>
    [XmlIgnore]
    public Dictionary<string, string> Customs => (OtherElements ?? []).GroupBy(e => e.LocalName).ToDictionary(g => g.Key, g => g.First().InnerText);
}

public class Collection : DSObject
{
    [XmlElement("displayname")]
    public string DisplayName { get; set; }

    [XmlElement("description")]
    public string Description { get; set; }

    [XmlElement("summary")]
    public string Summary { get; set; }

    [XmlElement("parents")]
    public ReferenceContainter Parents { get; set; }
}

public class Document : DSObject
{
    [XmlElement("displayname")]
    public string DisplayName { get; set; }

    [XmlElement("description")]
    public string Description { get; set; }

    [XmlElement("summary")]
    public string Summary { get; set; }

    [XmlElement("author")]
    public string Author { get; set; }

    [XmlElement("keywords")]
    public string Keywords { get; set; }

    /// <summary>
    /// The XML element name getcontenttype differs from the property name ContentType.
    /// </summary>
    [XmlElement("getcontenttype")]
    public string ContentType { get; set; }

    [XmlElement("parents")]
    public ReferenceContainter Parents { get; set; }

    [XmlElement("entityowner")]
    public ReferenceContainter EntityOwner { get; set; }
}

public class User : DSObject
{
    [XmlElement("first_name")]
    public string FirstName { get; set; }

    [XmlElement("last_name")]
    public string LastName { get; set; }

    [XmlElement("domain")]
    public string Domain { get; set; }

    [XmlElement("email")]
    public string Email { get; set; }
}
