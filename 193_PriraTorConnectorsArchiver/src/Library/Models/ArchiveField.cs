/*
 * One archive field: its number as an attribute and its name as a child element.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.Archiver.Library.Models;

[XmlRoot("field")]
public class ArchiveField
{
    [XmlAttribute("index")]
    public uint Index { get; set; }

    [XmlElement("name")]
    public string? Name { get; set; }
}
