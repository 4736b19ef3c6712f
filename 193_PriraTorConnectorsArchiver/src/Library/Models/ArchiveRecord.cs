/*
 * XML model of one archived document record.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Archiver.Library.Models;

[XmlRoot("record")]
public class ArchiveRecord
{
    public ArchiveRecord()
    {
        // Starts empty so that a new record serialises without a null list.
        Any = new List<XmlElement>();
    }

    [XmlAttribute("index")]
    public uint Index { get; set; }

    [XmlAttribute("indexpath")]
    public string? IndexPath { get; set; }

    [XmlElement("path")]
    public string? Path { get; set; }

    /// <summary>
    /// Child elements that no property maps to are collected here, so they are read and written
    /// back rather than dropped.
    /// </summary>
    [XmlAnyElement]
    public List<XmlElement> Any { get; set; }
}
