/*
 * Field list for the archive structure, serialised as fields/field.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PriraTor.Connectors.Archiver.Library.Models;

[XmlRoot("structure")]
public class ArchiveStructure
{
    public ArchiveStructure()
    {
        // Starts empty so that serialising a new structure does not meet a null list.
        Fields = new List<ArchiveField>();
    }

    [XmlArray("fields"), XmlArrayItem("field")]
    public List<ArchiveField> Fields { get; set; }
}
