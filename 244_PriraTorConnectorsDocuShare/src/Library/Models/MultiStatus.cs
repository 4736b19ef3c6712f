using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.DocuShare.Library.Models;

/// <summary>
/// A WebDAV-style 207 reply: one response per object, each with property blocks and their status.
/// </summary>
[XmlRoot("multistatus")]
public class MultiStatusResponse<TProp>
{
    [XmlElement("response")]
    public List<PropFindResponse<TProp>> Responses { get; set; } = new List<PropFindResponse<TProp>>();
}

public class PropFindResponse<TProp>
{
    [XmlElement("href")]
    public string Href { get; set; }

    [XmlElement("propstat")]
    public List<PropStat<TProp>> PropStats { get; set; } = new List<PropStat<TProp>>();
}

public class PropStat<TProp>
{
    [XmlElement("prop")]
    public TProp Properties { get; set; }

    /// <summary>Status line, e.g. "HTTP/1.1 200 OK".</summary>
    [XmlElement("status")]
    public string Status { get; set; }
}

/// <summary>
/// An element holding one object reference, such as handle, parents or entityowner.
/// </summary>
public class ReferenceContainter
{
    [XmlElement("dsref")]
    public DSReference DSReference { get; set; }
}

/// <summary>
/// A server object reference; the handle has the form "Type-Number", e.g. "Document-12".
/// </summary>
public class DSReference
{
    [XmlAttribute("handle")]
    public string Handle { get; set; }

    [XmlIgnore]
    public string HandleType => Handle?.Split('-')[0];

    [XmlIgnore]
    public int HandleNumber => int.TryParse(Handle?.Split('-') is { Length: > 1 } parts ? parts[1] : null, out int number) ? number : 0;
}

/// <summary>
/// The common properties of a listed object, and the Server object's class schemas.
/// </summary>
public class Prop
{
    [XmlElement("displayname")]
    public string DisplayName { get; set; }

    [XmlElement("handle")]
    public ReferenceContainter Handle { get; set; }

    [XmlElement("parents")]
    public ReferenceContainter Parents { get; set; }

    [XmlElement("iscollection")]
    public bool IsCollection { get; set; }

    [XmlElement("islocked")]
    public bool IsLocked { get; set; }

    [XmlElement("getcontenttype")]
    public string ContentType { get; set; }

    [XmlElement("schemata")]
    public Schemata Schemata { get; set; }
}

/// <summary>
/// Any properties, kept as raw elements.
/// </summary>
public class PropDynamic
{
    [XmlAnyElement]
    public XmlElement[] AllElements { get; set; }
}

public class Schemata
{
    [XmlElement("classschema")]
    public List<ClassSchema> ClassSchemas { get; set; } = new List<ClassSchema>();
}

public class ClassSchema
{
    [XmlAttribute("name")]
    public string Name { get; set; }

    [XmlAttribute("baseclass")]
    public string BaseClass { get; set; }

    [XmlAttribute("customtype")]
    public bool IsCustomType { get; set; }

    [XmlElement("propschema")]
    public List<PropSchema> PropSchemas { get; set; } = new List<PropSchema>();
}

public class PropSchema
{
    [XmlAttribute("name")]
    public string Name { get; set; }

    /// <summary>Data type name, e.g. "string", "date", "menu".</summary>
    [XmlAttribute("type")]
    public string Type { get; set; }

    [XmlIgnore]
    public int? Length { get; set; }

    [XmlAttribute("length")]
    public string LengthText
    {
        get => Length?.ToString();
        set => Length = int.TryParse(value, out int length) ? length : null;
    }

    [XmlAttribute("system")]
    public bool System { get; set; }

    [XmlAttribute("required")]
    public bool Required { get; set; }

    [XmlAttribute("menulength")]
    public int MenuLength { get; set; }

    [XmlElement("item")]
    public List<PropItem> Items { get; set; }
}

public class PropItem
{
    [XmlAttribute("id")]
    public string ID { get; set; }

    [XmlAttribute("position")]
    public int Position { get; set; }

    [XmlText]
    public string Value { get; set; }
}
