/*
 * Archive settings as stored in the store file's settings element.
 */
using System.Xml.Serialization;

namespace PriraTor.Connectors.Archiver.Library.Models;

[XmlRoot("settings")]
public class ArchiveSettings
{
    [XmlElement("BeltafenArchiveVersion")]
    public string? Version { get; set; }

    [XmlElement("BeltafenArchiveSizeInBytes")]
    public ulong SizeInBytes { get; set; }

    [XmlElement("BeltafenArchiveDiscPath")]
    public string? DiscPath { get; set; }

    [XmlElement("BeltafenArchiveActualPath")]
    public string? ActualPath { get; set; }

    [XmlElement("BeltafenArchiveVolumeSizeInMB")]
    public uint VolumeSizeInMB { get; set; }

    /// <summary>
    /// SafeBool reads the flag case-insensitively and writes it as "True" or "False".
    /// </summary>
    [XmlElement("BeltafenArchiveStoreImagesWithOriginalFilenames")]
    public SafeBool UseOriginalFilenames { get; set; }

    [XmlElement("BeltafenArchiveStoreIndexes")]
    public SafeBool StoreIndexes { get; set; }

    [XmlElement("BeltafenArchiveCustomSearchPath")]
    public string? CustomSearchPath { get; set; }

    /// <summary>
    /// Zero is the default in the upload settings, and "0" is also the first option offered.
    /// </summary>
    [XmlElement("BeltafenArchiveMaxFileCount")]
    public uint MaxFileCount { get; set; }

    /// <summary>
    /// Not serialised, so this limit is never written to or read from the store file.
    /// </summary>
    [XmlIgnore]
    public uint MaxArchiveSize { get; set; }
}
