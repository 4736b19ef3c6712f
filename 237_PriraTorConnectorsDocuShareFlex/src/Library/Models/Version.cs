/*
 * Models a document version as the service's XML object. Version wraps its property groups in
 * elements with dotted names. VersionCreateRequest sends a version inside a request element with
 * unlock and updatePreferred flags, VersionCreateResponse reads back the new handle, and
 * VersionSeries pairs the highest version used with the preferred version.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library.Models;

[System.Xml.Serialization.XmlRootAttribute("object", Namespace = "")]
public class Version : FoundObject {
    /// <summary>
    /// Presets the inherited Class to the falcon Version class name on every new instance, so
    /// callers need not set it.
    /// </summary>
    public Version() {
        Class = "com.xerox.xcm.falcon.Version";
    }

    [System.Xml.Serialization.XmlElement("com.xerox.xcm.elf.NeedsIndexing")]
    public NeedsIndexing NeedsIndexing { get; set; }

    [System.Xml.Serialization.XmlElement("com.xerox.xcm.elf.Displayable")]
    public Displayable Displayable { get; set; }

    [System.Xml.Serialization.XmlElement("com.xerox.xcm.falcon.Containable")]
    public Containable Containable { get; set; }

    [System.Xml.Serialization.XmlElement("com.xerox.xcm.elf.BaseProps")]
    public BaseProps BaseProps { get; set; }

    [System.Xml.Serialization.XmlElement("com.xerox.xcm.elf.Owned")]
    public Owned Owned { get; set; }

    [System.Xml.Serialization.XmlElement("com.xerox.xcm.elf.ContentBearing")]
    public ContentBearing ContentBearing { get; set; }

    [System.Xml.Serialization.XmlElement("com.xerox.xcm.falcon.Versionable")]
    public Versionable Versionable { get; set; }
}

[System.Xml.Serialization.XmlRootAttribute("com.xerox.xcm.falcon.Versionable", Namespace = "")]
public class Versionable {
    /// <summary>
    /// The version number is kept as a string for the nonNegativeInteger schema type, while
    /// VersionSeries holds highestVersionUsed as an int, so comparing the two needs a parse.
    /// </summary>
    [System.Xml.Serialization.XmlElement("versionNumber", DataType = "nonNegativeInteger")]
    public string VersionNumber { get; set; }

    [System.Xml.Serialization.XmlElement("versionDescription")]
    public string VersionDescription { get; set; }

    [System.Xml.Serialization.XmlElement("hasRenditions", IsNullable = false)]
    public bool HasRenditions { get; set; }
}

[System.Xml.Serialization.XmlRootAttribute("request", Namespace = "", IsNullable = false)]
public class VersionCreateRequest : ObjectCreateRequest<Version> {
    /// <summary>
    /// Both flags are written as attributes on the request root. As plain bools they are always
    /// emitted, false included.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute("unlock")]
    public bool Unlock { get; set; }

    [System.Xml.Serialization.XmlAttribute("updatePreferred")]
    public bool UpdatePreferred { get; set; }
}

[System.Xml.Serialization.XmlRootAttribute("data", Namespace = "")]
public class VersionCreateResponse {
    [System.Xml.Serialization.XmlElement("handle")]
    public string Handle { get; set; }
}

[System.Xml.Serialization.XmlRootAttribute("VersionSeries")]
public class VersionSeries {
    [System.Xml.Serialization.XmlElement("highestVersionUsed")]
    public int HighestVersionUsed { get; set; }

    [System.Xml.Serialization.XmlElement("preferredVersion")]
    public Version PreferredVersion { get; set; }
}
