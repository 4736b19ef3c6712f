/*
 * Root of the store XML: structure, settings, and records under data.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Archiver.Library.Models;

[XmlRoot("store")]
public class Store
{
    /// <summary>
    /// All three parts start non-null, so a new store serialises right away with empty sections.
    /// </summary>
    public Store()
    {
        Structure = new ArchiveStructure();
        Settings = new ArchiveSettings();
        Records = new List<ArchiveRecord>();
    }

    [XmlElement("structure")]
    public ArchiveStructure Structure { get; set; }

    [XmlElement("settings")]
    public ArchiveSettings Settings { get; set; }

    [XmlArray("data"), XmlArrayItem("record")]
    public List<ArchiveRecord> Records { get; set; }
}
